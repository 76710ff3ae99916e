/*
 * Turns one scanned pressure-transmitter task into a calibration record and saves it with
 * CalibrationDataDAO.SaveForDataCenter. ImportTransmitterData first fills the record's UUT info
 * from the task header: default profile, accuracy, record number, resolution, output signal and
 * interval fields. It then builds a PressureCalibrationProfile from the task's calibration points
 * and turns the as-found and as-left reading rows into up and down set-point data for each cycle.
 * The task status, the global calibration-mode flag and the standard type decide which of
 * AsFoundData and AsLeftData is kept, and Calculate runs on each kept set. Each saved record
 * number is appended to the caller's recordNos; any failure is logged and shown in a message box
 * naming the task instead of being thrown.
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
using DataEnumeration = Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel:TaskImportBaseViewModel
    {
        #region Transmitter

        /// <summary>
        /// Fills the record passed in, then saves it; the ref string is appended to only after a
        /// successful save. calibrationRecord is a reference passed by value, so if
        /// GetUUTDetailInfo returns another object, that object is filled and saved while the
        /// caller's variable keeps the one it passed. The task needs TaskData, row lists that match
        /// the cycle counts, and a UUT type list holding ID 100300; anything missing throws into
        /// the outer catch.
        /// </summary>
        public void ImportTransmitterData(ScanedTask scanedTask, CalibrationRecord calibrationRecord,ref string recordNos)
        {
            // Every step down to the save sits inside this try. The catch shows the task name with
            // the localized failure text, logs the exception and returns normally. A caller
            // looping over tasks therefore goes on with the next one, and recordNos keeps its
            // earlier content.
            try
            {
                //给txr_uut赋值
                calibrationRecord.UUTInfo = new PressureTransmitterInfo();
                // FirstOrDefault yields null when uutTypeList has no ID 100300; reading its Name
                // just below then throws a NullReferenceException, which the outer catch reports
                // as a failed import.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100300).FirstOrDefault();

                // The classification fetched for class 100 supplies the ClassID used when a serial
                // record number is drawn further down.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // With IsNotMatchUUT the task name is only stored as the factory number. Otherwise
                // GetUUTDetailInfo looks the UUT up by task name, and its return value replaces
                // the local record, so every following step, the save included, works on that
                // returned object.
                if (IsNotMatchUUT)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName);
                }
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                // The default profile for the UUT type brings StandardType, which later picks the
                // accuracy type, the business type, which reading branches run, the stroke order
                // and which data set survives. The Range set just above from the Outputing low,
                // high and unit is later copied into the calibration profile.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Init and LoadCalibrationItemsSetting each receive a fresh one-element collection
                // wrapping this configuration, so only this configuration is touched.
                // CalibrationItemList is read afterwards into CalibrationItemConfig. The same
                // three calls are repeated after the business type is set.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
               
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
                // JJG standards grade accuracy as a verification level, and every other standard
                // as full span. FSPercent is RangeErrorValue rounded to 7 decimals, so
                // 0.07500000041 becomes 0.075. AccuracyStr is taken from ToString only after both
                // the type and the percentage are in place.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();
                // The try/catch acts as a lookup. First throws InvalidOperationException when no
                // AccuracyList entry lies within 0.00001 of FSPercent, and only then does the
                // catch register the value. With list entries 0.1 and 0.25, an FSPercent of 0.25
                // matches and nothing is written, while 0.075 falls into the catch.
                try
                {
                    double match = (GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList).Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // The value goes into the in-memory CustomAccuracyList first. The whole list
                    // is then joined with ':' by DataConverter.JoinWithIC and written under
                    // section CalSettings, key CustomAccuracyList, entry TransmitterPressureGauge,
                    // and Save is called on the same DAO. Only AccuracyList is consulted above, so
                    // a value already in CustomAccuracyList still reaches this Add.
                    GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);
                    SystemSetDAO sysSetDAO = new SystemSetDAO("", "CalSettings");
                    sysSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    sysSetDAO.Save();
                }

                // Absolute, differential and gauge map to sensor types A, D and G. Any other
                // pressure type hits default, and SensorType stays as the new
                // PressureTransmitterInfo set it.
                switch (scanedTask.TaskData.PressureType)
                { 
                    case PressureType.Absolute:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.Differential:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.Guage:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;
                        break;
                    default:
                        break;
                }
                //记录编号
                if (!UserPluginProfile.EnabledGetRecordNo)//使用系统默认编号
                {
                    // Without the record-number plugin, SerialNumberDAO is asked for the next
                    // number for this classification and type. The record number is GlobalParam's
                    // Prefix plus that serial string, or plus the task name when null comes back;
                    // prefix 'P' and task 'T42' give 'PT42'.
                    SerialNumber serial = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                    if (serial != null)
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serial.CurrentSerialNumberString;
                    else
                        calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;

                }
                else
                {
                    // With the plugin enabled, its number is used as returned, with no prefix
                    // added here.
                    calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                }

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
                // Transmitter type starts as sub-type 10030010 and is swapped for 10030020 below
                // on HART tasks. Resolution is 1/10^(bits - 2), using the bit count of the
                // matching status and rounded to 7 decimals: AsFoundCouloMBitNum 5 gives 1/10^3 =
                // 0.001, and 2 gives 1. AsLeft and Cal share the as-left count; any other status
                // leaves Resolution unset here.
                switch (scanedTask.TaskData.Status)
                { 
                    case DataEnumeration.TestDataType.AsFound:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundCouloMBitNum - 2), 7);
                        break;
                    case DataEnumeration.TestDataType.AsLeft:
                    case DataEnumeration.TestDataType.Cal:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftCouloMBitNum - 2), 7);
                        break;
                    default:
                        break;
                }
                

                

                //HART 
                if (scanedTask.TaskData.IsHARTXmit)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                    // On HART tasks the resolution above may be replaced. Percent fixes it at
                    // 1/10^3 = 0.001, PV uses 1/10^StandardBit of the matching status
                    // (AsLeftStandardBit 4 gives 0.0001), and AO and LOOP keep the bit-count
                    // value. Only the non-HART path builds an electric OutputSignal, taking LRV,
                    // URV and unit from the task's Inputing fields.
                    switch (scanedTask.TaskData.HARTXmitVType)
                    {
                        case HartProcessItem.AO:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.AO;
                            break;
                        case HartProcessItem.Percent:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.Percent;
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, 3), 7);
                            break;
                        case HartProcessItem.PV:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.PV;
                            // Unlike the bit-count formula, PV subtracts nothing from the standard
                            // bit. AsFoundStandardBit 3 therefore gives 0.001, where a bit count
                            // of 3 would give 0.1.
                            switch (scanedTask.TaskData.Status)
                            {
                                case DataEnumeration.TestDataType.AsFound:
                                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit), 7);
                                    break;
                                case DataEnumeration.TestDataType.AsLeft:
                                case DataEnumeration.TestDataType.Cal:
                                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit), 7);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case HartProcessItem.LOOP:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP; 
 break;
                        default:
                            break;
                    }
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal();
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type = SignalType.ElectricSignal;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV = scanedTask.TaskData.InputingLow;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV = scanedTask.TaskData.InputingHigh;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = scanedTask.TaskData.InputingUnit;
                }
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction=scanedTask.TaskData.XmittransferFuncion==DataEnumeration.TransferFunction._Linear?TransferFunction.Linear:TransferFunction.Square;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                

                // The transfer function is Linear only for the task's _Linear value, and Square
                // for every other value. Service condition and calibration interval come from
                // global settings. The due date is derived from the interval value, the date type
                // and the CalibrationDate the record already carries, which this method never
                // sets.
                calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureTransmitter.CalIntervalValue;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureTransmitter.CalIntervalDateTypeID;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // These fields change only when the profile has at least one norm. The first norm
                // gives the code and name, and every norm, in order, is wrapped as a
                // SerializableIndustryNorm in a new list. With no norms, the record keeps whatever
                // norm fields it had.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm snm = new SerializableIndustryNorm(norm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(snm);
                    }
                }
                // JJG means a verification, and JJGCalibrationMode is then true only when
                // IsCalibrationMode is exactly true. Every other standard is recorded as a
                // calibration with JJGCalibrationMode true.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    if (GlobalParam.Instance.IsCalibrationMode == true)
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

                // Item configuration is initialised and loaded again now that business type and
                // mode are settled, and CalibrationItemConfig is reassigned from the refreshed
                // list.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // The profile takes the UUT range and the task's tapping flag and starts as
                // Symmetric. The division method of each test set's Profile is rewritten per cycle
                // further down.
                PressureCalibrationProfile asfoundProfile = new PressureCalibrationProfile();
                asfoundProfile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;
                asfoundProfile.IsTapping = scanedTask.TaskData.IsTapped;
                asfoundProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                
                // Set points are counted by sign, with zero counted as non-negative: -20, 0, 50,
                // 100 give SetPointNumber 3 and NegativeSetPointNumber 1. Each value then becomes
                // a point rounded to 7 decimals, with a 1-based SequenceNumber in task order.
                asfoundProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                asfoundProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                asfoundProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    point.SequenceNumber = i + 1;
                    asfoundProfile.Points.Add(point);
                }
                // Cycles follow the status: AsFoundCycles for AsFound, and AsLeftCycles for AsLeft
                // and Cal. Any other status leaves the profile's own value.
                switch (scanedTask.TaskData.Status)
                {
                    case DataEnumeration.TestDataType.AsFound:
                        asfoundProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case DataEnumeration.TestDataType.AsLeft:
                    case DataEnumeration.TestDataType.Cal:
                        asfoundProfile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                    default:
                        break;
                }
              

                // Both test sets are built from the same UUT info and the same profile object,
                // with the digital pressure gauge accuracy from global settings as reference. The
                // two lists gather one cycle's up and down entries and are recreated at the start
                // of every cycle.
                calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, asfoundProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, asfoundProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ObservableCollection<PressureTransmitterSetPointData> setPointDataList=new ObservableCollection<PressureTransmitterSetPointData>();
                ObservableCollection<PressureTransmitterSetPointData> setPointRetrunDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                //生成数据
                if ((GlobalParam.Instance.IsCalibrationMode == true || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) || scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsFound)
                {//进厂数据

                    // This branch fills AsFoundData from the as-found rows whenever calibration
                    // mode is on, the standard is ISO17025, or the status is AsFound. UUT and
                    // reference decimal digits both take AsFoundStandardBit.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    // Rows are split evenly by integer division: 10 rows over 2 cycles gives count
                    // 5, cycle 0 reads rows 0-4, cycle 1 reads rows 5-9, and an 11th row is never
                    // read. Zero cycles skip the loop, so the division is not reached, and fewer
                    // rows than cycles give count 0 and empty cycles. j % count indexes
                    // CalibrationPointValue, so that list needs at least count entries or the
                    // index throws into the outer catch.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsFoundCycles; cycleIndex++)
                    {
                        setPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        setPointRetrunDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        int count = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                       
                        for (int j = cycleIndex * count; j < (cycleIndex * count + count); j++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();

                            
                            // point.SequenceNumber counts rows across all cycles (j + 1), while
                            // the set-point data below is numbered within its cycle. The set point
                            // is the task value at the row's position within the cycle, rounded to
                            // 7 decimals.
                            point.SequenceNumber = j + 1;
                            point.Unit = scanedTask.TaskData.OutputingUnit;
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % count];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            // Pressures and Setpoint modes read separate up and down columns from
                            // each row. Any other mode reads only the up columns and copies them
                            // into the down entry.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Pressures || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Setpoint)
                            {
                                PressureTransmitterSetPointData setPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                // For position i in the cycle, up entries are numbered i + 1 and
                                // down entries 2 * count - i. With count 5, positions 0-4 give up
                                // numbers 1-5 and down numbers 10, 9, 8, 7, 6, one full pass of 2
                                // * count readings.
                                setPointDataUp.SequenceNumber = j % count + 1;
                                setPointDataDown.SequenceNumber = 2 * count - j % count;
                                setPointDataUp.CycleIndex = cycleIndex + 1;
                                setPointDataDown.CycleIndex = cycleIndex + 1;
                                setPointDataUp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointDataDown.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointDataUp.CalibrationPoint = point;
                                setPointDataDown.CalibrationPoint = point;
                               
                                // TryParse uses the current culture. A null, empty or unreadable
                                // column returns false, and the entry gets NaN rather than the 0
                                // that TryParse leaves in d.
                                double d = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out d))
                                    setPointDataUp.RefValue = d;
                                else
                                    setPointDataUp.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out d))
                                    setPointDataDown.RefValue = d;
                                else
                                    setPointDataDown.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out d))
                                    setPointDataUp.UUTValue = d;
                                else
                                    setPointDataUp.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out d))
                                    setPointDataDown.UUTValue = d;
                                else
                                    setPointDataDown.UUTValue = double.NaN;
                                // For an electric output, each reference pressure is converted
                                // with PressureToEMF, and its text is rounded to
                                // ReferenceDecimalDigits of the entry's TestData.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    setPointDataUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataUp.RefValue);
                                    setPointDataUp.RefEMFString = DecimalDigitsRound.Round(setPointDataUp.RefEMF, setPointDataUp.TestData.ReferenceDecimalDigits);
                                    setPointDataDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataDown.RefValue);
                                    setPointDataDown.RefEMFString = DecimalDigitsRound.Round(setPointDataDown.RefEMF, setPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                // Up and down entries go to separate lists so that the down list
                                // can be appended in reverse once the cycle is complete.
                                setPointDataList.Add(setPointDataUp);
                                setPointRetrunDataList.Add(setPointDataDown);
                            }
                            else
                            {
                                // Only StandardValueUp and ReadingValueUp are parsed here. The
                                // down entry takes the same reference and UUT values, so both
                                // strokes of a point carry one reading.
                                PressureTransmitterSetPointData setPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                setPointDataUp.SequenceNumber = j % count + 1;
                                setPointDataDown.SequenceNumber = 2 * count - j % count;
                                setPointDataUp.CycleIndex = cycleIndex + 1;
                                setPointDataDown.CycleIndex = cycleIndex + 1;
                                setPointDataUp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointDataDown.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointDataUp.CalibrationPoint = point;
                                setPointDataDown.CalibrationPoint = point;
                                double d = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out d))
                                    setPointDataUp.RefValue = d;
                                else
                                    setPointDataUp.RefValue = double.NaN;
                                setPointDataDown.RefValue = setPointDataUp.RefValue;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out d))
                                    setPointDataUp.UUTValue = d;
                                else
                                    setPointDataUp.UUTValue = double.NaN;
                                setPointDataDown.UUTValue = setPointDataUp.UUTValue;
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    setPointDataUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataUp.RefValue);
                                    setPointDataUp.RefEMFString = DecimalDigitsRound.Round(setPointDataUp.RefEMF, setPointDataUp.TestData.ReferenceDecimalDigits);
                                    setPointDataDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataDown.RefValue);
                                    setPointDataDown.RefEMFString = DecimalDigitsRound.Round(setPointDataDown.RefEMF, setPointDataDown.TestData.ReferenceDecimalDigits);
                                }

                                setPointDataList.Add(setPointDataUp);
                                setPointRetrunDataList.Add(setPointDataDown);
                            }

                        }
                        // Each cycle first sets OneWay and appends its up entries in order. For
                        // JJG or Setpoint mode it switches to Symmetric and appends the down list
                        // back to front, so with count 5 the cycle adds sequence numbers 1-5 and
                        // then 6-10. Otherwise the cycle's down entries are not added. The
                        // division method left on the profile is the one the last cycle set.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < setPointDataList.Count; j++)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataList[j]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Setpoint)//如果是检定条码，直接计算正反行程数据
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int j = setPointRetrunDataList.Count-1; j >-1; j--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointRetrunDataList[j]);
                            }
                            
                        }

                    }
                }
                else if (scanedTask.TaskData.Status == DataEnumeration.TestDataType.AsLeft || scanedTask.TaskData.Status == DataEnumeration.TestDataType.Cal)
                {//完工数据
                    // This branch is reached for AsLeft or Cal only when calibration mode is off
                    // and the standard is not ISO17025. The as-left rows, cycles, process mode and
                    // standard bit are still written into AsFoundData. Splitting, numbering,
                    // parsing and stroke order follow the branch above.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsLeftCycles; cycleIndex++)
                    {
                        setPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        setPointRetrunDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        // 12 as-left rows over 3 cycles give 4 rows per cycle, with cycle 2
                        // reading rows 8-11 and set points 0-3.
                        int count = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                    
                        for (int j = cycleIndex * count; j < (cycleIndex * count + count); j++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = j + 1;
                            point.Unit = scanedTask.TaskData.OutputingUnit;
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % count];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            // As above, only Pressures and Setpoint modes take distinct down
                            // readings from the row.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Pressures || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Setpoint)
                            {
                                PressureTransmitterSetPointData setPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                setPointDataUp.SequenceNumber = j % count + 1;
                                setPointDataDown.SequenceNumber = 2 * count - j % count;
                                setPointDataUp.CycleIndex = cycleIndex + 1;
                                setPointDataDown.CycleIndex = cycleIndex + 1;
                                setPointDataUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataUp.CalibrationPoint = point;
                                setPointDataDown.CalibrationPoint = point;
                               
                                double d = double.NaN;
                                // Unreadable or missing text becomes NaN here too, never 0.
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out d))
                                    setPointDataUp.RefValue = d;
                                else
                                    setPointDataUp.RefValue =double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out d))
                                    setPointDataDown.RefValue = d;
                                else
                                    setPointDataDown.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out d))
                                    setPointDataUp.UUTValue = d;
                                else
                                    setPointDataUp.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out d))
                                    setPointDataDown.UUTValue = d;
                                else
                                    setPointDataDown.UUTValue = double.NaN;
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    setPointDataUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataUp.RefValue);
                                    setPointDataUp.RefEMFString = DecimalDigitsRound.Round(setPointDataUp.RefEMF, setPointDataUp.TestData.ReferenceDecimalDigits);
                                    setPointDataDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataDown.RefValue);
                                    setPointDataDown.RefEMFString = DecimalDigitsRound.Round(setPointDataDown.RefEMF, setPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataList.Add(setPointDataUp);
                                setPointRetrunDataList.Add(setPointDataDown);
                            }
                            else
                            {
                                // Other modes copy the up reference and UUT value into the down
                                // entry, as in the as-found branch.
                                PressureTransmitterSetPointData setPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                setPointDataUp.SequenceNumber = j % count + 1;
                                setPointDataDown.SequenceNumber = 2 * count - j % count;
                                setPointDataUp.CycleIndex = cycleIndex + 1;
                                setPointDataDown.CycleIndex = cycleIndex + 1;
                                setPointDataUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataUp.CalibrationPoint = point;
                                setPointDataDown.CalibrationPoint = point;
                                double d = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out d))
                                    setPointDataUp.RefValue = d;
                                else
                                    setPointDataUp.RefValue = double.NaN;
                                setPointDataDown.RefValue = setPointDataUp.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out d))
                                    setPointDataUp.UUTValue = d;
                                else
                                    setPointDataUp.UUTValue = double.NaN;
                                setPointDataDown.UUTValue = setPointDataUp.UUTValue;
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    setPointDataUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataUp.RefValue);
                                    setPointDataUp.RefEMFString = DecimalDigitsRound.Round(setPointDataUp.RefEMF, setPointDataUp.TestData.ReferenceDecimalDigits);
                                    setPointDataDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataDown.RefValue);
                                    setPointDataDown.RefEMFString = DecimalDigitsRound.Round(setPointDataDown.RefEMF, setPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataList.Add(setPointDataUp);
                                setPointRetrunDataList.Add(setPointDataDown);
                            }

                        }
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < setPointDataList.Count; j++)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataList[j]);
                        }

                        // JJG or Setpoint mode adds the reversed down list after the up list and
                        // makes the cycle Symmetric. Otherwise only up entries go into
                        // SourcePressureData.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Setpoint)//如果是检定条码，直接计算正反行程数据
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int j = setPointRetrunDataList.Count-1; j >-1; j--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointRetrunDataList[j]);
                            }

                        }
                    }
                }

                // AsLeftData is filled from the as-left rows in calibration mode or under
                // ISO17025, whatever the status. For an AsFound task it is built here and then set
                // to null by the status switch below.
                if (GlobalParam.Instance.IsCalibrationMode == true || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // Zero AsLeftCycles skips this loop and leaves AsLeftData without source
                    // entries.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsLeftCycles; cycleIndex++)
                    {
                        setPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        setPointRetrunDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        int count = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;

                        for (int j = cycleIndex * count; j < (cycleIndex * count + count); j++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = j + 1;
                            point.Unit = scanedTask.TaskData.OutputingUnit;
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % count];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Pressures || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Setpoint)
                            {
                                // Entries in this branch are created with AsLeftData rather than
                                // AsFoundData, and their DataDigits take the as-left standard bit.
                                PressureTransmitterSetPointData setPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                PressureTransmitterSetPointData setPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                setPointDataUp.SequenceNumber = j % count + 1;
                                setPointDataDown.SequenceNumber = 2 * count - j % count;
                                setPointDataUp.CycleIndex = cycleIndex + 1;
                                setPointDataDown.CycleIndex = cycleIndex + 1;
                                setPointDataUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataUp.CalibrationPoint = point;
                                setPointDataDown.CalibrationPoint = point;
                                double d = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out d))
                                    setPointDataUp.RefValue = d;
                                else
                                  setPointDataUp.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out d))
                                    setPointDataDown.RefValue = d;
                                else
                                 setPointDataDown.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out d))
                                    setPointDataUp.UUTValue = d;
                                else
                                   setPointDataUp.UUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out d))
                                    setPointDataDown.UUTValue = d;
                                else
                                    setPointDataDown.UUTValue = double.NaN;
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    setPointDataUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataUp.RefValue);
                                    setPointDataUp.RefEMFString = DecimalDigitsRound.Round(setPointDataUp.RefEMF, setPointDataUp.TestData.ReferenceDecimalDigits);
                                    setPointDataDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataDown.RefValue);
                                    setPointDataDown.RefEMFString = DecimalDigitsRound.Round(setPointDataDown.RefEMF, setPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataList.Add(setPointDataUp);
                                setPointRetrunDataList.Add(setPointDataDown);
                            }
                            else
                            {
                                PressureTransmitterSetPointData setPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                PressureTransmitterSetPointData setPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                setPointDataUp.SequenceNumber = j % count + 1;
                                setPointDataDown.SequenceNumber = 2 * count - j % count;
                                setPointDataUp.CycleIndex = cycleIndex + 1;
                                setPointDataDown.CycleIndex = cycleIndex + 1;
                                setPointDataUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDataDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                double d = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out d))
                                    setPointDataUp.RefValue = d;
                                else
                                   setPointDataUp.RefValue = double.NaN;
                                // Modes other than Pressures and Setpoint copy the up values into
                                // the down entry here too.
                                setPointDataDown.RefValue = setPointDataUp.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out d))
                                    setPointDataUp.UUTValue = d;
                                else
                                    setPointDataUp.UUTValue = double.NaN;
                                setPointDataDown.UUTValue = setPointDataUp.UUTValue;
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    setPointDataUp.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataUp.RefValue);
                                    setPointDataUp.RefEMFString = DecimalDigitsRound.Round(setPointDataUp.RefEMF, setPointDataUp.TestData.ReferenceDecimalDigits);
                                    setPointDataDown.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointDataDown.RefValue);
                                    setPointDataDown.RefEMFString = DecimalDigitsRound.Round(setPointDataDown.RefEMF, setPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                setPointDataList.Add(setPointDataUp);
                                setPointRetrunDataList.Add(setPointDataDown);
                            }

                        }
                        // Stroke assembly per cycle matches the branches above. Up entries come
                        // first; for JJG or Setpoint mode, the reversed down entries follow and
                        // the profile is switched to Symmetric.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int j = 0; j < setPointDataList.Count; j++)
                        {
                            (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataList[j]);
                        }

                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Setpoint)//如果是检定条码，直接计算正反行程数据
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int j = setPointRetrunDataList.Count-1; j >-1; j--)
                            {
                                (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointRetrunDataList[j]);
                            }

                        }
                    }
                }

                // The status decides which set is kept. AsFound keeps only AsFoundData. AsLeft in
                // verification (IsCalibrationMode false with JJG) keeps AsFoundData, which holds
                // the as-left rows, and otherwise keeps only AsLeftData. Cal drops AsLeftData in
                // verification and otherwise keeps both sets. Other statuses change nothing.
                switch (scanedTask.TaskData.Status)
                {
                    case DataEnumeration.TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case DataEnumeration.TestDataType.AsLeft:
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    case DataEnumeration.TestDataType.Cal:
                        if (GlobalParam.Instance.IsCalibrationMode == false && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    default:
                        break;
                }


                #region 计算


                // A failure inside Calculate is only logged, so the record is still saved.
                // AsFoundData is calculated before AsLeftData, so when both exist the record's
                // CalibrationResult ends as the as-left TestResult.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // Each set is given the record's final UUTInfo, with the resolution,
                        // signal and sensor type set above, right before Calculate.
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
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion
                // The save runs after calculation; if it throws, the outer catch runs and nothing
                // is appended. On success recordNos grows by the record number in brackets plus
                // two spaces, giving '[PT42]  [PT43]  ' after two tasks.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex) { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"))); Cal2Logger.Instance.Exception(ex); }

        
        
        }

        #endregion


    }
}
