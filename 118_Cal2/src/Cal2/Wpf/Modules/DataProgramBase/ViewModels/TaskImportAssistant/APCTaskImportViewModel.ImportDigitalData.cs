/*
 * Turns one scanned calibrator task into a saved digital pressure gauge calibration record. The
 * method first fills the record's UUT details, accuracy, record number, interval, due date and
 * industry norms, then builds a pressure profile. Next it converts the task's flat reading rows
 * into per-cycle set point data for the as-found and as-left sets. Which readings land in which
 * set depends on the task status, the standard type and the global calibration mode, and a final
 * switch drops the set that does not apply. The remaining sets are calculated and the record is
 * saved; along the way the method reads the uutTypeList and IsNotMatchUUT members and the
 * GlobalParam singleton, and may also write the custom accuracy list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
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
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.UserPlugs.UserPlugsBase;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds one digital pressure gauge calibration record from a scanned calibrator task and
        /// saves it. On success the record number is appended to recordNos as "[No]  ". On any
        /// failure the user is told which task failed, the error is logged, and nothing is
        /// appended. No exception leaves this method, so a caller looping over tasks carries on
        /// with the next one.
        /// </summary>
        public void ImportDigitalData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Everything up to the append to recordNos runs inside this try, so any exception from
            // a lookup, cast, index or save ends here and lands in the catch at the bottom.
            try
            {
                // A fresh DigitalPressureGaugeInfo replaces whatever UUTInfo the caller passed in.
                // Every later step casts UUTInfo to this type, and the JJG and non-JJG accuracy
                // branches both depend on it.
                calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();

                // FirstOrDefault gives null when the list has no such type. The next line would
                // then throw, and the task is reported as failed.
                calibrationRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable<UUTType>().Where<UUTType>(t => t.UUTTypeID == 100200).FirstOrDefault();
                // The classification comes from a fixed id passed to the helper. It is not derived
                // from the type looked up on the line above.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                // UUTName starts as the type's name, so a missing type fails here before any other
                // field is filled.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                // When IsNotMatchUUT is set, no lookup happens and the task name itself becomes
                // the factory number on the new UUTInfo.
                if (IsNotMatchUUT)
                {
                    // The task name is stored unchanged, and it is also the fallback for the
                    // record number further down.
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    // GetUUTDetailInfo returns the record that is used from here on, which may not
                    // be the instance that was passed in.
                    calibrationRecord = this.GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName);
                }

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                // Any other pressure type leaves SensorType at its default.
                switch (scanedTask.TaskData.PressureType)
                {
                    // The three pressure kinds map one to one onto sensor types A, D and G.
                    case PressureType.APressure:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.DPressure:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.GPressure:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                        break;
                }
                // The default profile depends on the UUT type set above, so the type must be
                // assigned first.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

                // Each of the two calls gets its own one-item collection, but both hold the same
                // configuration object. Init must run before the settings are loaded into that
                // object.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });

                // Any settings this call loads land on calibrationRecord.UUTConfiguration itself,
                // because that is the only object in the collection.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });

                // Read only after Init and settings loading have both run on the configuration.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // Under JJG the accuracy is a single verification level taken from
                // RangeErrorValue. Other standards get the two-segment custom accuracy built in
                // the else branch.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                    try
                    {
                        // First throws when the accuracy is not in the standard list. Values
                        // within 0.00001 count as a match. The catch then adds the value to the
                        // custom list and saves that list joined with ":".
                        double accuracy = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Where<double>(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First<double>();
                    }
                    catch
                    {
                        // The new value goes into the in-memory custom list before the list is
                        // written out. Both the add and the save stay in effect even if a later
                        // step of this import fails. For example, a custom list holding a and b
                        // that gains c is written as a:b:c.
                        GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);
                        // If creating, setting or saving through the DAO throws inside this catch,
                        // the exception reaches the outer catch and the whole task is reported as
                        // failed.
                        SystemSetDAO systemSetDao = new SystemSetDAO("", "CalSettings");
                        systemSetDao.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC<double>(":"));
                        systemSetDao.Save();
                    }
                }
                else
                {
                    // Splits the range into two accuracy segments at a point that is FSPercent of
                    // the span. For example, low 0, high 10 and FSPercent 20 give a split at 2:
                    // segment 0..2 uses the range error and segment 2..10 uses the reading error.
                    double range = scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow;
                    // When FSPercent is 0, mediumValue equals the low end, so the first segment
                    // has zero width. When FSPercent is 100, the second segment has zero width
                    // instead.
                    double mediumValue = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.OutputingLow + range * scanedTask.TaskData.FSPercent / 100, 7);
                    // performance1 comes from the range error and goes only into the lower
                    // segment. performance2 comes from the reading error and goes only into the
                    // upper segment.
                    double performance1 = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    double performance2 = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.ReadErrorValue, 7);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;
                    // The two segments share mediumValue as their common boundary. Each carries
                    // its error value in a different argument slot, with 0.0 in the other slot.
                    SegmentAccuracyItem item1 = new SegmentAccuracyItem(scanedTask.TaskData.OutputingLow, mediumValue, 0.0, performance1, scanedTask.TaskData.OutputingUnit);
                    SegmentAccuracyItem item2 = new SegmentAccuracyItem(mediumValue, scanedTask.TaskData.OutputingHigh, performance2, 0.0, scanedTask.TaskData.OutputingUnit);

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item1);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item2);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                }
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // Resolution is forced to a power of ten from its digit count. If GetDataDigits
                // returns 2, the resolution becomes 0.01.
                int resolutionDigits = DecimalDigitsRound.GetDataDigits(((DigitalPressureGaugeInfo)calibrationRecord.UUTInfo).Resolution);
                ((DigitalPressureGaugeInfo)calibrationRecord.UUTInfo).Resolution = Math.Pow(10, -resolutionDigits);

                // The record number comes from the plug-in when that option is enabled. Otherwise
                // it is the prefix plus the next UUT serial number, or the prefix plus the task
                // name when no serial number exists.
                if (!UserPluginProfile.EnabledGetRecordNo)
                {
                    // The serial number is fetched per classification and type pair, so it
                    // requires both of the values set at the top of the method.
                    SerialNumber uutSerialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                    // A null result is not an error. It only switches the record number over to
                    // the task name.
                    if (uutSerialNumber != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + uutSerialNumber.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                }
                else
                {
                    // On the plug-in path the record number comes back as is, and the global
                    // prefix is not added.
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }

                // The interval value and its date type both come from the global digital pressure
                // gauge settings, not from the task.
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DigitalPressureGauge.CalIntervalValue;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DigitalPressureGauge.CalIntervalDateTypeID;
                // The list of interval types is filled before the due date is computed, and the
                // due date call reads CalIntervalDateTypeObject. The due date is also based on
                // CalibrationDate, which this method never sets, so the date must already be on
                // the record passed in or on the one returned by GetUUTDetailInfo.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // CalIntervalValue.Value throws if no interval is configured. That throw ends the
                // import through the outer catch.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                                                                                                                calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                                                                                                                calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // The first norm becomes the record's norm code and name; all of them are copied
                // into the list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The guard above ensures at least one norm exists, so ElementAt(0) cannot run
                    // past the end.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                    // A new list replaces any list already on the record, so norms carried in from
                    // before are not merged. When IndustryNorms is null or empty, the norm code,
                    // name and list keep whatever values they came in with.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }

                // JJG is recorded as verification, and anything else as calibration. Non-JJG
                // always uses calibration mode.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

                    // Under JJG, JJGCalibrationMode simply mirrors the global calibration mode
                    // flag.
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
                    // Non-JJG records always carry true here, whatever the global flag says.
                    calibrationRecord.JJGCalibrationMode = true;
                }

                #region calibration profile
                // One profile object is handed to both test data sets below, so they describe the
                // same range, tapping flag, set points and cycle count.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = ((DigitalPressureGaugeInfo)calibrationRecord.UUTInfo).Range;
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                // Non-negative and negative set points are counted separately. Zero counts as
                // non-negative.
                profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where<double>(t => t >= 0).Count();
                // For example, set points -10, 0, 10 and 20 give SetPointNumber 3 and
                // NegativeSetPointNumber 1.
                profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where<double>(t => t < 0).Count();

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points keep the task's order, numbered from 1. Each is rounded the same
                // way as the per-reading set points later on, so the values match.
                for (int index = 0; index < scanedTask.TaskData.CalibrationPointValue.Count; index++)
                {
                    CalibrationPointInfo cpInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[index], 7));
                    cpInfo.SequenceNumber = index + 1;
                    profile.Points.Add(cpInfo);
                }

                // The profile takes the as-found cycle count only for as-found tasks, and the
                // as-left count otherwise.
                switch (scanedTask.TaskData.Status)
                {
                    // Any status other than these three leaves Cycles at its default.
                    case TestDataType.AsFoundData:
                        profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.AsLeftData:
                    case TestDataType.BothData:
                        profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                }

                // AsFoundData and AsLeftData are built from the same UUTInfo, the same profile and
                // the global accuracy settings. This happens even if one of them is dropped by the
                // switch further down.
                calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData((DigitalPressureGaugeInfo)calibrationRecord.UUTInfo,
                                                                                    profile,
                                                                                    GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData((DigitalPressureGaugeInfo)calibrationRecord.UUTInfo,
                                                                                    profile,
                                                                                    GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // Each cycle reuses these two lists: the first holds upward points in row order,
                // and the second holds return points that are later appended in reverse.
                ObservableCollection<DigitalPressureGaugeSetPointData> tempFullSetPointsTap = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> tempFullSetPointsTap2 = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                // As-found readings are filled when running in calibration mode, under ISO17025,
                // or when the task holds only as-found data. Otherwise the as-left readings are
                // loaded into AsFoundData by the branch below.
                if ((GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) ||
                                scanedTask.TaskData.Status == TestDataType.AsFoundData)
                {
                    // With zero as-found cycles nothing is appended, and AsFoundData stays without
                    // readings, but the decimal digits after the loop are still set.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsFoundCycles; cycleIndex++)
                    {
                        tempFullSetPointsTap = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        tempFullSetPointsTap2 = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // Readings are split evenly across cycles by integer division. For
                        // example, 20 rows over 2 cycles gives 10 per cycle, and 21 rows would
                        // leave the last row unread. The loop condition is checked before this
                        // line, so zero cycles skips it and never divides by zero.
                        int pointsCountPerCycle = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // Cycle c reads rows c*p through c*p+p-1, where p is the number of points
                        // per cycle. With p equal to 10, the second cycle (cycleIndex 1) reads
                        // rows 10 to 19.
                        for (int index = cycleIndex * pointsCountPerCycle; index < cycleIndex * pointsCountPerCycle + pointsCountPerCycle; index++)
                        {
                            CalibrationPointInfo cpInfo = new CalibrationPointInfo();
                            // This number counts rows across all cycles, so row 13 gets 14. The
                            // per-cycle numbers go on the set point objects instead.
                            cpInfo.SequenceNumber = index + 1;
                            cpInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            // index modulo pointsCountPerCycle maps every cycle back onto the same
                            // set point list. With 10 per cycle, row 13 uses set point 3.
                            // CalibrationPointValue must hold at least pointsCountPerCycle values;
                            // otherwise the index throws and the outer catch reports the task as
                            // failed.
                            cpInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[index % pointsCountPerCycle];
                            // The set point is rounded like the profile points, so readings and
                            // profile points carry the same set point values.
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);

                            // Down mode also reads separate down-stroke values, but its return
                            // points are appended only under JJG, because the append condition
                            // below tests JJG or UpDown.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.UpDown || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Down)
                            {
                                // Both set points get the same CalibrationPointInfo object and the
                                // same AsFoundData parent, so any change to cpInfo shows on both.
                                DigitalPressureGaugeSetPointData setPointTemp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                DigitalPressureGaugeSetPointData setPointTemp2 = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);

                                setPointTemp.SequenceNumber = index % pointsCountPerCycle + 1;
                                // The return-stroke number mirrors the upward one. With 5 points
                                // per cycle, the upward points get 1..5 and the return points get
                                // 10..6. Once the return list is appended in reverse, the cycle
                                // reads 1..10.
                                setPointTemp2.SequenceNumber = pointsCountPerCycle * 2 - index % pointsCountPerCycle;

                                // Cycle numbers start at 1 on the stored data, while the loop
                                // counts from 0.
                                setPointTemp.CycleIndex = cycleIndex + 1;
                                setPointTemp2.CycleIndex = cycleIndex + 1;

                                // Both strokes use the as-found digit count, which is also applied
                                // to the whole data set after the loop.
                                setPointTemp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointTemp2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;

                                setPointTemp.CalibrationPoint = cpInfo;
                                setPointTemp2.CalibrationPoint = cpInfo;

                                // TryParse always assigns its out value, which is 0 on failure, so
                                // each else branch sets NaN explicitly.
                                double tempValue = double.NaN;

                                // Unparsable readings become NaN rather than zero, so they stay
                                // distinguishable from a real 0 reading.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[index].StandardValueUp, out tempValue))
                                    setPointTemp.RefValue = tempValue;
                                else setPointTemp.RefValue = double.NaN;

                                // The up and down values in one row belong to the same set point:
                                // Up feeds the upward object and Down feeds the return object.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[index].StandardValueDown, out tempValue))
                                    setPointTemp2.RefValue = tempValue;
                                else setPointTemp2.RefValue = double.NaN;


                                // UUTValue holds the gauge reading, while RefValue holds the
                                // standard's value.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[index].ReadingValueUp, out tempValue))
                                    setPointTemp.UUTValue = tempValue;
                                else setPointTemp.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[index].ReadingValueDown, out tempValue))
                                    setPointTemp2.UUTValue = tempValue;
                                else setPointTemp2.UUTValue = double.NaN;

                                // Upward points are appended in row order, so the first list runs
                                // from the first set point to the last.
                                tempFullSetPointsTap.Add(setPointTemp);
                                tempFullSetPointsTap2.Add(setPointTemp2);
                            }
                            else
                            {
                                // This branch covers every process mode other than UpDown and
                                // Down.
                                DigitalPressureGaugeSetPointData setPointTemp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                DigitalPressureGaugeSetPointData setPointTemp2 = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);

                                setPointTemp.SequenceNumber = index % pointsCountPerCycle + 1;
                                // Return sequence numbers are still assigned here, even though in
                                // one-way mode the return list is appended only under JJG.
                                setPointTemp2.SequenceNumber = pointsCountPerCycle * 2 - index % pointsCountPerCycle;

                                setPointTemp.CycleIndex = cycleIndex + 1;
                                setPointTemp2.CycleIndex = cycleIndex + 1;

                                setPointTemp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointTemp2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;

                                setPointTemp.CalibrationPoint = cpInfo;
                                setPointTemp2.CalibrationPoint = cpInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[index].StandardValueUp, out tempValue))
                                    setPointTemp.RefValue = tempValue;
                                else setPointTemp.RefValue = double.NaN;

                                // One-way modes only have upward values. The second list gets
                                // copies of them so both lists keep the same length and order.
                                setPointTemp2.RefValue = setPointTemp.RefValue;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[index].ReadingValueUp, out tempValue))
                                    setPointTemp.UUTValue = tempValue;
                                else setPointTemp.UUTValue = double.NaN;

                                setPointTemp2.UUTValue = setPointTemp.UUTValue;

                                tempFullSetPointsTap.Add(setPointTemp);
                                tempFullSetPointsTap2.Add(setPointTemp2);
                            }
                        }

                        // DivisionMethod is reset on every cycle, so the value left after the last
                        // cycle is the one that sticks.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                        // SourcePressureData grows across cycles and is never cleared here. With 3
                        // points and 2 up-down cycles it ends with 12 entries: cycle 1's six, then
                        // cycle 2's six.
                        for (int index = 0; index < tempFullSetPointsTap.Count; index++)
                        {
                            ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(tempFullSetPointsTap[index]);
                        }

                        // The return-stroke points are added only for JJG or an up-down task.
                        // Otherwise the data stays one-way, holding only the upward points.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.UpDown)
                        {
                            // Symmetric is set only in the cycles where the return points are
                            // appended.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                            // Added in reverse so the return stroke runs from the highest set
                            // point back down. This matches the mirrored sequence numbers above.
                            for (int index = tempFullSetPointsTap2.Count - 1; index > -1; index--)
                            {
                                ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(tempFullSetPointsTap2[index]);
                            }
                        }
                    }

                    // The as-found digit count serves as both the gauge and the reference decimal
                    // digits.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;

                }
                else if (scanedTask.TaskData.Status == TestDataType.AsLeftData || scanedTask.TaskData.Status == TestDataType.BothData)
                {
                    // This branch runs only when the global calibration mode is off, the standard
                    // is not ISO17025, and the task holds as-left or both sets. It loads as-left
                    // readings into AsFoundData. Any other status leaves AsFoundData with no
                    // readings.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsLeftCycles; cycleIndex++)
                    {
                        tempFullSetPointsTap = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        tempFullSetPointsTap2 = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The rows are split by the as-left cycle count. For example, 12 rows over
                        // 3 cycles give 4 per cycle. Zero cycles skips the loop, so no division
                        // happens.
                        int pointsCountPerCycle = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int index = cycleIndex * pointsCountPerCycle; index < cycleIndex * pointsCountPerCycle + pointsCountPerCycle; index++)
                        {
                            CalibrationPointInfo cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = index + 1;
                            cpInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            cpInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[index % pointsCountPerCycle];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);

                            // The as-left process mode decides whether down-stroke values are read
                            // here.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.UpDown || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Down)
                            {
                                // The parent is AsFoundData because these as-left readings are
                                // stored in that set.
                                DigitalPressureGaugeSetPointData setPointTemp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                DigitalPressureGaugeSetPointData setPointTemp2 = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);

                                setPointTemp.SequenceNumber = index % pointsCountPerCycle + 1;
                                setPointTemp2.SequenceNumber = pointsCountPerCycle * 2 - index % pointsCountPerCycle;

                                setPointTemp.CycleIndex = cycleIndex + 1;
                                setPointTemp2.CycleIndex = cycleIndex + 1;

                                // The digit count comes from the as-left settings, since the
                                // readings are as-left.
                                setPointTemp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointTemp2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setPointTemp.CalibrationPoint = cpInfo;
                                setPointTemp2.CalibrationPoint = cpInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].StandardValueUp, out tempValue))
                                    setPointTemp.RefValue = tempValue;
                                else setPointTemp.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].StandardValueDown, out tempValue))
                                    setPointTemp2.RefValue = tempValue;
                                else setPointTemp2.RefValue = double.NaN;


                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].ReadingValueUp, out tempValue))
                                    setPointTemp.UUTValue = tempValue;
                                else setPointTemp.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].ReadingValueDown, out tempValue))
                                    setPointTemp2.UUTValue = tempValue;
                                else setPointTemp2.UUTValue = double.NaN;

                                tempFullSetPointsTap.Add(setPointTemp);
                                tempFullSetPointsTap2.Add(setPointTemp2);
                            }
                            else
                            {
                                DigitalPressureGaugeSetPointData setPointTemp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                DigitalPressureGaugeSetPointData setPointTemp2 = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);

                                setPointTemp.SequenceNumber = index % pointsCountPerCycle + 1;
                                setPointTemp2.SequenceNumber = pointsCountPerCycle * 2 - index % pointsCountPerCycle;

                                setPointTemp.CycleIndex = cycleIndex + 1;
                                setPointTemp2.CycleIndex = cycleIndex + 1;

                                setPointTemp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointTemp2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setPointTemp.CalibrationPoint = cpInfo;
                                setPointTemp2.CalibrationPoint = cpInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].StandardValueUp, out tempValue))
                                    setPointTemp.RefValue = tempValue;
                                else setPointTemp.RefValue = double.NaN;

                                setPointTemp2.RefValue = setPointTemp.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].ReadingValueUp, out tempValue))
                                    setPointTemp.UUTValue = tempValue;
                                else setPointTemp.UUTValue = double.NaN;

                                setPointTemp2.UUTValue = setPointTemp.UUTValue;

                                tempFullSetPointsTap.Add(setPointTemp);
                                tempFullSetPointsTap2.Add(setPointTemp2);
                            }
                        }

                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                        for (int index = 0; index < tempFullSetPointsTap.Count; index++)
                        {
                            ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(tempFullSetPointsTap[index]);
                        }

                        // As in the as-found block, the return points are added only for JJG or an
                        // as-left up-down task.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.UpDown)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int index = tempFullSetPointsTap2.Count - 1; index > -1; index--)
                            {
                                ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(tempFullSetPointsTap2[index]);
                            }
                        }
                    }

                    // The as-left digit count is written onto AsFoundData because that set now
                    // holds the as-left readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // AsLeftData is filled only in calibration mode or under ISO17025. Under JJG
                // verification, a single data set is kept in AsFoundData.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // This block runs on its own, after whichever branch above ran. It takes the
                    // same steps as the as-found block, with the as-left list, cycle count,
                    // process mode and digit count, and writes into AsLeftData. For an
                    // as-found-only task it still runs, and the switch below then clears
                    // AsLeftData.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsLeftCycles; cycleIndex++)
                    {
                        tempFullSetPointsTap = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        tempFullSetPointsTap2 = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // When the task has no as-left rows, the count is 0 and the inner loop
                        // adds nothing. Each cycle then just sets DivisionMethod.
                        int pointsCountPerCycle = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int index = cycleIndex * pointsCountPerCycle; index < cycleIndex * pointsCountPerCycle + pointsCountPerCycle; index++)
                        {
                            CalibrationPointInfo cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = index + 1;
                            cpInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            cpInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[index % pointsCountPerCycle];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);

                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.UpDown || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Down)
                            {
                                // Here the parent is AsLeftData, unlike the set points in the two
                                // blocks above.
                                DigitalPressureGaugeSetPointData setPointTemp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);
                                DigitalPressureGaugeSetPointData setPointTemp2 = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);

                                setPointTemp.SequenceNumber = index % pointsCountPerCycle + 1;
                                setPointTemp2.SequenceNumber = pointsCountPerCycle * 2 - index % pointsCountPerCycle;

                                setPointTemp.CycleIndex = cycleIndex + 1;
                                setPointTemp2.CycleIndex = cycleIndex + 1;

                                setPointTemp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointTemp2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setPointTemp.CalibrationPoint = cpInfo;
                                setPointTemp2.CalibrationPoint = cpInfo;

                                double tempValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].StandardValueUp, out tempValue))
                                    setPointTemp.RefValue = tempValue;
                                else setPointTemp.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].StandardValueDown, out tempValue))
                                    setPointTemp2.RefValue = tempValue;
                                else setPointTemp2.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].ReadingValueUp, out tempValue))
                                    setPointTemp.UUTValue = tempValue;
                                else setPointTemp.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].ReadingValueDown, out tempValue))
                                    setPointTemp2.UUTValue = tempValue;
                                else setPointTemp2.UUTValue = double.NaN;

                                tempFullSetPointsTap.Add(setPointTemp);
                                tempFullSetPointsTap2.Add(setPointTemp2);
                            }
                            else
                            {
                                DigitalPressureGaugeSetPointData setPointTemp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);
                                DigitalPressureGaugeSetPointData setPointTemp2 = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);

                                setPointTemp.SequenceNumber = index % pointsCountPerCycle + 1;
                                setPointTemp2.SequenceNumber = pointsCountPerCycle * 2 - index % pointsCountPerCycle;

                                setPointTemp.CycleIndex = cycleIndex + 1;
                                setPointTemp2.CycleIndex = cycleIndex + 1;

                                setPointTemp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointTemp2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setPointTemp.CalibrationPoint = cpInfo;
                                setPointTemp2.CalibrationPoint = cpInfo;

                                // The starting 0 has no effect, because TryParse always overwrites
                                // it.
                                double tempValue = 0;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].StandardValueUp, out tempValue))
                                    setPointTemp.RefValue = tempValue;
                                else setPointTemp.RefValue = double.NaN;

                                setPointTemp2.RefValue = setPointTemp.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[index].ReadingValueUp, out tempValue))
                                    setPointTemp.UUTValue = tempValue;
                                else setPointTemp.UUTValue = double.NaN;

                                setPointTemp2.UUTValue = setPointTemp.UUTValue;

                                tempFullSetPointsTap.Add(setPointTemp);
                                tempFullSetPointsTap2.Add(setPointTemp2);
                            }
                        }

                        // As with the as-found data, whatever DivisionMethod the last cycle sets
                        // is the one that stays.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                        for (int index = 0; index < tempFullSetPointsTap.Count; index++)
                        {
                            ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(tempFullSetPointsTap[index]);
                        }

                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.UpDown)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                            for (int index = tempFullSetPointsTap2.Count - 1; index > -1; index--)
                            {
                                ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(tempFullSetPointsTap2[index]);
                            }
                        }
                    }

                    // The digit counts are set even when no cycle ran.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                // Drops whichever data set does not apply, so only the remaining sets are
                // calculated and saved. In JJG verification mode AsLeftData is always cleared,
                // because its readings were already placed in AsFoundData.
                switch (scanedTask.TaskData.Status)
                {
                    // An as-found-only task keeps just AsFoundData.
                    case TestDataType.AsFoundData:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.AsLeftData:
                        // The inner test is true only outside calibration mode under a standard
                        // that is neither JJG nor ISO17025. There the as-left readings were loaded
                        // into AsFoundData and the as-left block did not run, so the filled set
                        // moves across to AsLeftData. In calibration mode or under ISO17025,
                        // AsLeftData already holds the as-left readings.
                        if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.JJG)
                        {
                            if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                                calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                            // After the move or the direct fill, AsFoundData is cleared, so an
                            // as-left task never keeps an as-found set.
                            calibrationRecord.AsFoundData = null;
                        }
                        else
                            calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.BothData:
                        // Outside this case both sets stay. Under JJG verification only
                        // AsFoundData remains, holding the as-left readings loaded by the else-if
                        // branch.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            calibrationRecord.AsLeftData = null;
                        break;
                }

                #endregion


                #region calculate result
                // A calculation error is only logged. The record is still saved, with whatever
                // result was set before the error.
                try
                {
                    // Each set gets the record's UUTInfo before Calculate runs. A cleared set is
                    // skipped.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        // If the as-left calculation then throws, the record keeps this as-found
                        // result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        // When both sets exist, the as-left result overwrites the as-found result
                        // as the record's result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is swallowed here, so the save below still runs.
                    Cal2Logger.Instance.Exception(ex);
                }

                #endregion

                #region save calibration record
                // This saves the record returned by GetUUTDetailInfo when that lookup ran, which
                // may not be the instance the caller passed in. If the save throws, the outer
                // catch runs and recordNos stays unchanged.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                #endregion

                // Reached only after the save succeeds, so recordNos lists only the records
                // actually saved.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // Shows the task name with a generic failure text, then logs the exception. It
                // does not rethrow.
                Cal2.Wpf.ModuleBase.ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                            string.Format("{0} {1}", scanedTask.TaskData.TaskName, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // After the message, the exception is logged, and the method returns normally with
                // recordNos unchanged.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
