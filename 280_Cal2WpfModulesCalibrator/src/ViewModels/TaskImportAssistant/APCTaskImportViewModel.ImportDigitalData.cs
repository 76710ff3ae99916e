/*
 * Converts one scanned APC digital pressure gauge task into a calibration record and saves it for
 * the data center. ImportDigitalData first fills the gauge info: type, range, sensor type,
 * accuracy and resolution. It then loads the default UUT profile for that type, whose standard
 * (JJG or other) chooses between verification and calibration settings. Next it turns the task's
 * flat per-cycle up/down reading lists into set-point rows on the as-found and as-left test data,
 * and drops whichever of the two the status and mode do not use. Finally it runs the calculation
 * and persists the record; each saved record number is appended to a caller-owned string, and any
 * failure is shown to the user with the task name and logged.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.LabDevices;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Common.Data.DataEnumeration;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;
    public partial class APCTaskImportViewModel:TaskImportBaseViewModel
    {
        /// <summary>
        /// Builds and saves one record. recordNos gains one bracketed number per successful import.
        /// tempUUT carries the matched UUT, whose calibration interval takes precedence over the
        /// database value. calibrationRecord is not a ref parameter, so the record returned by
        /// GetUUTDetailInfo rebinds only the local reference, not the caller's variable.
        /// </summary>
        public void ImportDigitalData(ScanedTask scanedTask,
            CalibrationRecord calibrationRecord, ref string recordNos, ref Cal2.DomainModel.UUT tempUUT)
        {
            // Runs before the try block, so an exception thrown here is not handled by the failure
            // message below. The task is passed by ref, so this call can replace the instance that
            // the rest of the import reads.
            RunTestMode2(ref scanedTask);

            try
            {

                #region 校准记录、根据TaskData初始化

                calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
                // FirstOrDefault yields null when the list holds no digital pressure gauge type.
                // The UUTName assignment two lines down then throws, and the outer catch reports
                // the task as failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE).AsEnumerable().FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                // When the task is not matched to a stored UUT, the task name is used as the
                // factory number. Otherwise the record is filled from the UUT found for that name,
                // and tempUUT can be set for the interval lookup further down.
                if (IsNotMatchUUT)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName, ref tempUUT);
                }
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, GetValidOutputUnit(scanedTask.TaskData));
                // Task pressure types A, D and G map one to one onto sensor types. Any other value
                // leaves SensorType as the new gauge info created it.
                switch (scanedTask.TaskData.PressureType)
                {
                    case PressureType.A: (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A; break;
                    case PressureType.D: (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D; break;
                    case PressureType.G: (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G; break;
                    default:
                        break;
                }
                // The default profile for the gauge type steers the rest of the import. Its
                // StandardType picks the accuracy form, the business type, which readings fill
                // AsFoundData, and which test data survives the status switch at the end.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Both helpers take a collection, so the single configuration is wrapped in a
                // one-element list. The item settings are loaded before CalibrationItemList is
                // copied into the calibration info, so the copy includes them.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // Under JJG the accuracy is one verification level equal to the task's range
                // error, rounded to 7 decimals.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//JJG 数字量程
                {
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();

                    try
                    {
                        // Only tests membership and discards the result. First throws when no
                        // standard level lies within 0.00001 of the new value, and the catch then
                        // registers the value as a custom level.
                        double ret = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).AsEnumerable().First();
                    }
                    catch
                    {
                        // Runs for any exception from the lookup, not only a missing match. The
                        // level is appended to the in-memory custom list, and the whole list is
                        // written to the CalSettings store as one ':'-joined string under
                        // CustomAccuracyList, then saved.
                        GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);
                        SystemSetDAO systemDao = new SystemSetDAO("", "CalSettings");
                        systemDao.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        systemDao.Save();
                    }
                }
                else//ISO
                {
                    // For ISO the accuracy is split in two segments at span * FSPercent / 100 above
                    // the low end of the range. For example, range 0..10 with FSPercent 20 puts the boundary at
                    // 2.
                    double temp = scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow;
                    double temp1 = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.OutputingLow + temp * scanedTask.TaskData.FSPercent / 100, 7);
                    // Range error and read error are rounded to 7 decimals, like the boundary,
                    // before they go into the segments.
                    double temp2 = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    double temp3 = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.ReadErrorValue, 7);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;
                    // The low segment, from the range's low end up to the boundary, carries the
                    // range error. The high segment, from the boundary to the top of the range,
                    // carries the read error in a different argument slot. Together the two
                    // segments form one custom accuracy in the task's output unit.
                    SegmentAccuracyItem Segment1 = new SegmentAccuracyItem(scanedTask.TaskData.OutputingLow, temp1, 0, temp2, 0, GetValidOutputUnit(scanedTask.TaskData));
                    SegmentAccuracyItem Segment2 = new SegmentAccuracyItem(temp1, scanedTask.TaskData.OutputingHigh, temp3, 0, 0, GetValidOutputUnit(scanedTask.TaskData));
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(Segment1);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(Segment2);
                    calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                }
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                // The service condition comes from the global default, not from the task.
                calibrationRecord.UUTInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // The rounded resolution is replaced by one unit in the last decimal place counted
                // by GetDataDigits. For example, if GetDataDigits returns 3, the stored resolution
                // becomes 10^-3 = 0.001.
                int precision = DecimalDigitsRound.GetDataDigits((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -precision);
                //自动生成序号名称
                SetRecordNo(calibrationRecord);

                // If SetRecordNo leaves the number empty, the fallback is RecordNoPrefix followed
                // by the task name.
                if (String.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                    calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskData.TaskName;
                // The UUT's own interval is used only when the UUT and both its interval value and
                // date type are present. Otherwise the interval for this gauge info is read from
                // the database, and a null result leaves both fields as they were.
                if (tempUUT != null
                    && tempUUT.CalInterval != null
                    && tempUUT.CalIntervalDateType != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType;
                }
                else//从数据库中获取
                {
                    var ret = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    if (ret != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = ret.Value;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = ret.DateType.ID;
                    }
                }
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is computed from the calibration date, the interval value and its
                // date type object. CalIntervalValue.Value throws when neither source supplied an
                // interval, which sends the import to the outer failure handler.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);


                //工业规范
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // Only the first industry norm supplies the code and name shown on the record.
                    // Every norm, including the first, is copied into a new serializable list.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm p in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm item = new SerializableIndustryNorm(p);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(item);
                    }
                }

                // JJG records are verifications, and their JJGCalibrationMode mirrors the global
                // calibration mode flag.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//JJG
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
                else//ISO
                {
                    // Any standard other than JJG is recorded as a calibration and always sets
                    // JJGCalibrationMode to true.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }

                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                // Set points at or above zero count as positive and those below zero as negative.
                // For example, points -1, 0, 5 and 10 give 3 and 1.
                profile.SetPointNumber = (scanedTask.TaskData.CalibrationPointValue).Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = (scanedTask.TaskData.CalibrationPointValue).Where(t => t < 0).Count();

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points are numbered from 1 in task order, once per set point rather than
                // per cycle. Values are rounded to 7 decimals like every other imported number.
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }

                // The cycle count matches the data that is kept. AsFound uses the as-found cycles;
                // AsLeft and AsFoundAsLeft use the as-left cycles; any other status leaves Cycles
                // at its default.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.AsFound:
                        {
                            profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        }
                        break;
                    case TestDataType.AsLeft:
                    case TestDataType.AsFoundAsLeft:
                        {
                            profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        }
                        break;
                    default: break;
                }
                // Both test data objects are built on the same profile instance and the same
                // global accuracy settings.
                calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ObservableCollection<DigitalPressureGaugeSetPointData> up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> down = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                // Fills AsFoundData from the as-found readings in calibration mode, under
                // ISO17025, or when the status is AsFound. Otherwise, for AsLeft or AsFoundAsLeft,
                // the next branch loads the as-left readings into AsFoundData. That is the object
                // the final status switch keeps for a JJG verification.
                if ((GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    || scanedTask.TaskData.Status == TestDataType.AsFound)
                {
                    for (int s = 0; s < scanedTask.TaskData.AsFoundCycles; s++)
                    {
                        up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        down = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The reading list holds all cycles back to back, so count is the number
                        // of points per cycle. For example, 15 rows over 3 cycles gives 5, and
                        // cycle s=1 reads rows 5 to 9. Integer division drops any remainder rows,
                        // and zero cycles skip the loop before dividing.
                        int count = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        for (int f = s * count; f < s * count + count; f++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = f + 1;
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            // f % count is the point's position within its cycle, so every cycle
                            // reuses the task's set points. The point's own SequenceNumber is
                            // instead the row index across all cycles, f + 1.
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[f % count];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            // The normal_PR_UL and normal_UL modes read separate up and down
                            // values from each row. Any other mode is treated as one-way and
                            // builds a down row that copies the up values.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.normal_PR_UL || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.normal_UL)
                            {
                                DigitalPressureGaugeSetPointData a = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                DigitalPressureGaugeSetPointData b = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                a.SequenceNumber = f % count + 1;
                                // Up rows are numbered 1..count, and down rows count+1..2*count in
                                // reverse point order. With count 5, the first point gets 1 and 10
                                // and the last gets 5 and 6, so adding the down list backwards
                                // stores numbers 1 to 10 in order.
                                b.SequenceNumber = 2 * count - f % count;
                                a.CycleIndex = s + 1;
                                b.CycleIndex = s + 1;
                                a.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                b.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                a.CalibrationPoint = point;
                                b.CalibrationPoint = point;
                                double val = double.NaN;
                                // Text that does not parse under the current culture becomes NaN
                                // instead of failing the import.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[f].StandardValueUp, out val)) a.RefValue = val; else a.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[f].StandardValueDown, out val)) b.RefValue = val; else b.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[f].ReadingValueUp, out val)) a.UUTValue = val; else a.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[f].ReadingValueDown, out val)) b.UUTValue = val; else b.UUTValue = double.NaN;
                                up.Add(a);
                                down.Add(b);
                            }
                            else//单向测量
                            {
                                DigitalPressureGaugeSetPointData a = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                DigitalPressureGaugeSetPointData b = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                a.SequenceNumber = f % count + 1;
                                b.SequenceNumber = 2 * count - f % count;
                                a.CycleIndex = s + 1;
                                b.CycleIndex = s + 1;
                                a.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                b.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                a.CalibrationPoint = point;
                                b.CalibrationPoint = point;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[f].StandardValueUp, out val)) a.RefValue = val; else a.RefValue = double.NaN;
                                // Only the up strings are read; the down row duplicates them, so a
                                // symmetric division below still has a value at every sequence
                                // number.
                                b.RefValue = a.RefValue;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[f].ReadingValueUp, out val)) a.UUTValue = val; else a.UUTValue = double.NaN;
                                b.UUTValue = a.UUTValue;
                                up.Add(a);
                                down.Add(b);
                            }
                        }
                        // Up rows are always added. Down rows are appended in reverse, and the
                        // division is switched to symmetric, only for JJG or normal_PR_UL, so
                        // under other standards the down rows of normal_UL are built but not
                        // stored. The division method is reset each cycle, but the condition is
                        // the same in every cycle.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < up.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(up[i]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.normal_PR_UL)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Adding the down rows backwards makes the stored sequence run up
                            // through the points and then back down.
                            for (int i = down.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(down[i]);
                            }
                        }
                    }
                    // The as-found standard digit count sets both the UUT and reference decimal
                    // digits.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == TestDataType.AsLeft || scanedTask.TaskData.Status == TestDataType.AsFoundAsLeft)
                {
                    // Same construction as above, but it reads the as-left list, cycle count,
                    // process mode and digit count while still attaching the rows to AsFoundData.
                    for (int s = 0; s < scanedTask.TaskData.AsLeftCycles; s++)
                    {
                        up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        down = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        int count = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int f = s * count; f < s * count + count; f++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = f + 1;
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[f % count];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.normal_PR_UL || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.normal_UL)
                            {
                                DigitalPressureGaugeSetPointData a = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                DigitalPressureGaugeSetPointData b = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                a.SequenceNumber = f % count + 1;
                                b.SequenceNumber = 2 * count - f % count;
                                a.CycleIndex = s + 1;
                                b.CycleIndex = s + 1;
                                a.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                b.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                a.CalibrationPoint = point;
                                b.CalibrationPoint = point;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].StandardValueUp, out val)) a.RefValue = val; else a.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].StandardValueDown, out val)) b.RefValue = val; else b.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].ReadingValueUp, out val)) a.UUTValue = val; else a.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].ReadingValueDown, out val)) b.UUTValue = val; else b.UUTValue = double.NaN;
                                up.Add(a);
                                down.Add(b);
                            }
                            else//单向测量
                            {
                                DigitalPressureGaugeSetPointData a = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                DigitalPressureGaugeSetPointData b = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, point);
                                a.SequenceNumber = f % count + 1;
                                b.SequenceNumber = 2 * count - f % count;
                                a.CycleIndex = s + 1;
                                b.CycleIndex = s + 1;
                                a.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                b.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                a.CalibrationPoint = point;
                                b.CalibrationPoint = point;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].StandardValueUp, out val)) a.RefValue = val; else a.RefValue = double.NaN;
                                b.RefValue = a.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].ReadingValueUp, out val)) a.UUTValue = val; else a.UUTValue = double.NaN;
                                b.UUTValue = a.UUTValue;
                                up.Add(a);
                                down.Add(b);
                            }
                        }
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < up.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(up[i]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.normal_PR_UL)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = down.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(down[i]);
                            }
                        }
                    }
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // A second pass fills AsLeftData from the as-left readings whenever calibration
                // mode is on or the standard is ISO17025, whatever the status. It runs after
                // AsFoundData is built and before the switch that discards unused data.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    for (int s = 0; s < scanedTask.TaskData.AsLeftCycles; s++)
                    {
                        up = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        down = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // For example, 10 as-left rows over 2 cycles gives 5 points per cycle;
                        // zero as-left cycles skip the loop, so the division never runs.
                        int count = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int f = s * count; f < s * count + count; f++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = f + 1;
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[f % count];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.normal_PR_UL || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.normal_UL)
                            {
                                // Rows in this pass are owned by AsLeftData, the same object whose
                                // source data they are added to.
                                DigitalPressureGaugeSetPointData a = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                DigitalPressureGaugeSetPointData b = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                a.SequenceNumber = f % count + 1;
                                b.SequenceNumber = 2 * count - f % count;
                                a.CycleIndex = s + 1;
                                b.CycleIndex = s + 1;
                                a.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                b.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                a.CalibrationPoint = point;
                                b.CalibrationPoint = point;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].StandardValueUp, out val)) a.RefValue = val; else a.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].StandardValueDown, out val)) b.RefValue = val; else b.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].ReadingValueUp, out val)) a.UUTValue = val; else a.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].ReadingValueDown, out val)) b.UUTValue = val; else b.UUTValue = double.NaN;
                                up.Add(a);
                                down.Add(b);
                            }
                            else
                            {
                                DigitalPressureGaugeSetPointData a = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                DigitalPressureGaugeSetPointData b = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, point);
                                a.SequenceNumber = f % count + 1;
                                b.SequenceNumber = 2 * count - f % count;
                                a.CycleIndex = s + 1;
                                b.CycleIndex = s + 1;
                                a.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                b.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                a.CalibrationPoint = point;
                                b.CalibrationPoint = point;
                                double val = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].StandardValueUp, out val)) a.RefValue = val; else a.RefValue = double.NaN;
                                b.RefValue = a.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[f].ReadingValueUp, out val)) a.UUTValue = val; else a.UUTValue = double.NaN;
                                b.UUTValue = a.UUTValue;
                                up.Add(a);
                                down.Add(b);
                            }
                        }
                        // Same rule as for the as-found data: reversed down rows and the symmetric
                        // division apply only for JJG or normal_PR_UL.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < up.Count; i++)
                        {
                            (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(up[i]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.normal_PR_UL)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = down.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(down[i]);
                            }
                        }
                    }
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                // Chooses which test data survive. AsFound keeps only the as-found data.
                // AsFoundAsLeft keeps both, except in a JJG verification, which keeps only
                // AsFoundData.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.AsFound: calibrationRecord.AsLeftData = null; break;
                    case TestDataType.AsLeft:
                        // In a JJG verification, the as-left readings were loaded into AsFoundData
                        // and the second pass did not run, so AsLeftData holds no rows and is
                        // dropped. In every other case the as-found data is dropped.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case TestDataType.AsFoundAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    default: break;
                }
                // Calculation errors are logged but do not stop the save, so a record can be
                // stored without a computed result.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // Each test data object gets the final UUT info before it calculates.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        // When both test data objects remain, the as-left result overwrites the
                        // as-found one as the record's result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                // The record number is appended only after the save returns, so an exception from
                // the save leaves recordNos unchanged. Each success adds the number in brackets
                // followed by two spaces.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure shows the task name with a localized import-failed message, logs the
                // exception and calls RunTestMode for the task. The exception is not rethrown, so
                // the caller sees a failure only through recordNos not growing.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
                RunTestMode(scanedTask);
            }
        }

    }
}
