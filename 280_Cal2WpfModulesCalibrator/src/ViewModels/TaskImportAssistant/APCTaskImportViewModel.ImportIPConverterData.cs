/*
 * Converts one scanned APC task for an I/P converter into a calibration record and saves it for
 * the data center. It first fills the device info from the task's signal ranges, resolution,
 * transfer function, pressure type and accuracy, and loads the default UUT profile with its item
 * settings. It then sets the record number, interval, due date, industry norms and business type.
 * Next it builds an IPConverters profile from the task's set points and turns the flat as-found
 * and as-left reading lists into round-trip points, one cycle at a time. The task status, the
 * global calibration-mode flag and the profile's standard type decide which runs are built, which
 * are kept and which are calculated. The caller's recordNos string collects each saved record
 * number, and any failure is reported under the task name and logged.
 */
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Cal2.Wpf.Business.Base.DataClass;
using Selbera.Comm.Data.Common;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// calibrationRecord is passed by value. When the detail lookup returns a different record,
        /// only the local reference changes, so the record filled, calculated and saved here may
        /// not be the object the caller holds. recordNos and tempUUT are ref parameters, so
        /// appended numbers and any device filled in by the lookup reach the caller.
        /// </summary>
        public void ImportIPConverterData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, ref DomainModel.UUT tempUUT)
        {
            // RunTestMode2 is called before the try block, so an exception from it goes straight
            // to the caller. It never produces the per-task failure message shown in the catch
            // below.
            RunTestMode2(ref scanedTask);
            try
            {
                //1.1、创建设备信息
                calibrationRecord.UUTInfo = new IPConvertersInfo();
                // FirstOrDefault yields null when type 1001100 is absent, and the next lines then
                // throw into the outer catch.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS).FirstOrDefault();
                // Every I/P converter is classified under pressure instruments, whatever type the
                // lookup above returned.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                // The display name comes from the looked-up type entry, not from the task. The
                // task name is used only as the factory number or as the lookup key below.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // An unmatched device only gets the task name as factory number. Otherwise the
                // detail lookup may replace the record and fill tempUUT, which the interval step
                // reads later.
                if (IsNotMatchUUT)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                }
                else
                {
                    // The task name is the lookup key. Every later cast of UUTInfo to
                    // IPConvertersInfo assumes the returned record still holds that type. Any
                    // other type throws InvalidCastException, which the outer catch reports as a
                    // failed task.
                    calibrationRecord = this.GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName, ref tempUUT);
                }

                //输入信号
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal = new DomainModel.Signal();
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.Type = DomainModel.SignalType.ElectricSignal;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.LRV = scanedTask.TaskData.OutputingLow;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal.URV = scanedTask.TaskData.OutputingHigh;
                ((IPConvertersInfo) calibrationRecord.UUTInfo).InputSignal.Unit = GetValidOutputUnit(scanedTask.TaskData);
                //输出信号压力量程
                ((IPConvertersInfo)calibrationRecord.UUTInfo).OutputSignal = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);

                //输出信号
                ((IPConvertersInfo)calibrationRecord.UUTInfo).Range = new PressureRange(scanedTask.TaskData.InputingLow, scanedTask.TaskData.InputingHigh, scanedTask.TaskData.InputingUnit);
                ((IPConvertersInfo)calibrationRecord.UUTInfo).Resolution = GetValidResolution(scanedTask);
                ((IPConvertersInfo)(calibrationRecord.UUTInfo)).TransferFunction = scanedTask.TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.LinearOut ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
                //设备工作条件
                calibrationRecord.UUTInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;


                // Each scanned pressure type is mapped to the sensor type shown here. Any other
                // type leaves SensorType unset.
                switch (scanedTask.TaskData.PressureType)
                {
                    case PressureType.G:
                        ((IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.Sealed:
                        ((IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.A:
                        ((IPConvertersInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.G;
                        break;
                    default:
                        break;
                }

                //2、创建UUT配置信息
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);


                //加载检定项
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                //读取系统数据库里控制检定项的设置值
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                //检定项目
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // The tapped-changes item is switched on or off only under JJG, following the
                // scanned IsTapped flag. All() is used only to run the assignment on every match.
                if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                {
                    // Only an IsTapped value equal to true joins the item. Every other value takes
                    // the else branch and marks the item NeverCalibration.
                    if(scanedTask.TaskData.IsTapped == true)
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => {t.SelectedStatus  = CalibrationItemConfig.JoinCalibration;return true; });
                    else
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                }

                ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy = new PressureAccuracy();
                // JJG expresses accuracy as a verification level, and other standards use full
                // span.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;
                ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)scanedTask.TaskData.RangeErrorValue, 7);
                ((IPConvertersInfo)calibrationRecord.UUTInfo).AccuracyStr = ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.ToString();

                double accuracy3;
                try
                {
                    // First throws when no configured accuracy is within 0.00001 of FSPercent. The
                    // catch treats that as a new value: it adds the value to the custom list and
                    // persists the IPConverters custom list as a ":"-joined string.
                    accuracy3 = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // The global in-memory list is updated first, so the joined string written
                    // below already contains the new accuracy value.
                    GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add(((IPConvertersInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent);
                    // The store is opened on the CalSettings section, and the joined list goes
                    // under the CustomAccuracyList key for IPConverters. Save is called after
                    // SetValue so that the change is written out.
                    SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    systemSetDAO.Save();
                }

                //3、创建检定信息
                //编号
                SetRecordNo(calibrationRecord);
                // If SetRecordNo left no number, the prefix plus the task name is used.
                if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                    calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskData.TaskName;

                //检定周期
                if (tempUUT != null && tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null)
                {
                    // A device from the detail lookup takes precedence. Its interval is used only
                    // when both the value and the date type are set; otherwise the period table is
                    // consulted.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType;
                }
                else
                {
                    // The period table is queried with the UUT info built above. A null result
                    // leaves both interval fields as they already were on the record.
                    var calibratingPeriod = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    if (calibratingPeriod != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriod.Value;
                        // Only the ID of the period's date type is stored on the record, next to
                        // the numeric interval value.
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriod.DateType.ID;
                    }
                }
                // The full list of interval date types is attached in every case, whichever branch
                // above supplied the interval.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // Casting the nullable interval to int throws if neither tempUUT nor the period
                // table supplied a value. The outer catch then reports the task as failed.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                //业务类型
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The first industry norm becomes the record's code and name, and every norm
                    // is copied into the list.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        // Each norm is wrapped in a SerializableIndustryNorm, so the list kept on
                        // the record holds the serializable form rather than the profile's own
                        // objects.
                        SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                    }
                }

                // Outside JJG the record is always a calibration with JJGCalibrationMode true.
                // Under JJG the mode follows the global calibration flag.
                if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                {
                    // A JJG record is always a verification, whatever the calibration flag read
                    // next says.
                    calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
                    // IsCalibrationMode is read from the global parameters at import time, so the
                    // same task imports differently when that flag changes between imports.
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
                    calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }
                //创建电气转换器检定规程
                IPConvertersCalibrationProfile profile = new IPConvertersCalibrationProfile();
                // The profile's electric range is the input signal set earlier. It therefore
                // carries the task's Outputing low and high values and the validated output unit.
                profile.ElectricRange = ((IPConvertersInfo)calibrationRecord.UUTInfo).InputSignal;
                // Non-negative and negative set points are counted separately. The full list,
                // negatives included, becomes the profile points, rounded to 7 digits and numbered
                // from 1.
                profile.SetPointNumber = new ObservableCollection<double>(scanedTask.TaskData.CalibrationPointValue.Where(t => t>=0)).Count();
                // With set points -10, 0, 50 and 100, SetPointNumber is 3, because zero counts as
                // non-negative, and NegativeSetPointNumber is 1.
                profile.NegativeSetPointNumber = new ObservableCollection<double>(scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0)).Count();
                profile.Points = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
                // Sequence numbers follow the task's list order and are not sorted by value. Four
                // set points become points 1 to 4 whatever their sign.
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i],7));
                    point.SequenceNumber = (i + 1);
                    profile.Points.Add(point);
                }


                // The profile takes its cycle count from the run that matches the scanned status.
                // Other statuses leave the profile default in place.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.AsFound:
                        profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.AsLeft:
                    // AsFoundAsLeft shares the as-left cycle count, so a task carrying both runs
                    // is profiled with AsLeftCycles.
                    case TestDataType.AsFoundAsLeft:
                        profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                    default:
                        break;
                }
                //创建检定数据 
                calibrationRecord.AsFoundData = new JJG23_1989_TestData(((IPConvertersInfo)calibrationRecord.UUTInfo), profile, GlobalParam.Instance.IPConverters.Accuracy);
                calibrationRecord.AsLeftData = new JJG23_1989_TestData(((IPConvertersInfo)calibrationRecord.UUTInfo), profile, GlobalParam.Instance.IPConverters.Accuracy);


                //APC里传来的有效数字是标准器的，这里动态配置为设备本身
                string displayResolution = ((IPConvertersInfo)calibrationRecord.UUTInfo).Resolution.ToString(System.Globalization.CultureInfo.InvariantCulture);

                // Both runs take their decimal digits from the places after the point in the
                // resolution text. "0.001" gives 5 - 1 - 1 = 3. With no point, such as "1", the
                // count is 0. The as-found and as-left blocks below overwrite
                // these values with the scanned standard bits whenever they run.
                calibrationRecord.AsLeftData.UUTDecimalDigits = calibrationRecord.AsLeftData.ReferenceDecimalDigits = calibrationRecord.AsFoundData.UUTDecimalDigits = calibrationRecord.AsFoundData.ReferenceDecimalDigits = displayResolution.IndexOf(".") < 0 ? 0 : displayResolution.Length - displayResolution.IndexOf(".") - 1;

                ObservableCollection<DigitalPressureGaugeSetPointData> ascDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> descDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // As-found points are built in calibration mode, under ISO17025, or for initial
                // data. Otherwise, an as-left status fills AsFoundData from the as-left readings.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 || scanedTask.TaskData.Status == TestDataType.AsFound)
                {
                    // This loop counts AsFoundCycles, not profile.Cycles. It therefore reads
                    // as-found data even when the status set the profile's cycles from
                    // AsLeftCycles.
                    for (int iCycle = 0; iCycle < scanedTask.TaskData.AsFoundCycles; iCycle++)
                    {
                        // Integer division splits the flat list evenly across cycles, and entries
                        // beyond pointCount * cycles are never read. When AsFoundCycles is 0 the
                        // loop body never runs, so this division is not reached.
                        int pointCount = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // Cycle iCycle reads the slice that starts at iCycle * pointCount. With
                        // pointCount 5, cycle 0 reads entries 0 to 4 and cycle 1 reads entries 5
                        // to 9.
                        for (int i = iCycle * pointCount; i < iCycle * pointCount + pointCount; i++)
                        {
                            // A fresh point is created for every reading, so each cycle gets its
                            // own CalibrationPointInfo even when it shares a set point with other
                            // cycles.
                            Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                            // Sequence numbers keep counting across cycles instead of restarting.
                            // The second cycle of five points is numbered 6 to 10, and only the
                            // set point ties it back to the first cycle.
                            point.SequenceNumber = i + 1;
                            // Each reading point carries the same unit as the input signal, taken
                            // from the task's validated output unit.
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            // i % pointCount maps every cycle back onto the same set-point list.
                            // With 10 entries and 2 cycles, pointCount is 5 and i = 7 takes set
                            // point 2. CalibrationPointValue needs at least pointCount entries.
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % pointCount];
  
                            // Rounding to 7 digits matches the profile points, so a reading and
                            // its profile point hold equal set-point values.
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                            // Round and Up both read all four columns, so an Up run also keeps the
                            // descending values the task holds. Every other mode is handled as
                            // one-way.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Round || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Up)
                            {
                                // Each point pairs one set point with reference and UUT values in
                                // both directions, tagged with its cycle index and its flat
                                // sequence number.
                                RoundTripIPConvertersSetPointData p = new RoundTripIPConvertersSetPointData();
                                p.TestData = calibrationRecord.AsFoundData;
                                p.CalibrationPoint = point;
                                p.SequenceNumber = i + 1;
                                p.CycleIndex = iCycle;

                                // TryParse sets its out value to 0 on failure. Each else branch
                                // therefore writes NaN explicitly instead of using the out
                                // variable, which all four parses share.
                                double temStandardValuesUpDouble = double.NaN;
                                // A reading that does not parse is stored as NaN instead of
                                // throwing, so one bad cell does not stop the import.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out temStandardValuesUpDouble))
                                    p.AscRefValue = temStandardValuesUpDouble;
                                else
                                    p.AscRefValue = double.NaN;

                                // Columns named Standard become the reference values and columns
                                // named Reading become the UUT values, in each direction.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueDown, out temStandardValuesUpDouble))
                                    p.DescRefValue = temStandardValuesUpDouble;
                                else
                                    p.DescRefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out temStandardValuesUpDouble))
                                    p.AscUUTValue = temStandardValuesUpDouble;
                                else
                                    p.AscUUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueDown, out temStandardValuesUpDouble))
                                    p.DescUUTValue = temStandardValuesUpDouble;
                                else
                                    p.DescUUTValue = double.NaN;

                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(p);


                            }
                            else//单程
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData p = new RoundTripIPConvertersSetPointData();
                                // One-way points also belong to AsFoundData and keep the same
                                // sequence and cycle numbering as round-trip points.
                                p.TestData = calibrationRecord.AsFoundData;
                                p.CalibrationPoint = point;
                                p.SequenceNumber = i + 1;
                                p.CycleIndex = iCycle;

                                // In one-way mode only StandardValueUp and ReadingValueUp are
                                // parsed, and the Down columns of the as-found list are ignored.
                                double temStandardValuesUpDouble = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out temStandardValuesUpDouble))
                                    p.AscRefValue = temStandardValuesUpDouble;
                                else
                                    p.AscRefValue = double.NaN;

                                // In a one-way run the descending values mirror the ascending
                                // ones, so the round-trip point still has both directions filled.
                                p.DescRefValue = p.AscRefValue;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out temStandardValuesUpDouble))
                                    p.AscUUTValue = temStandardValuesUpDouble;
                                else
                                    p.AscUUTValue = double.NaN;

                                p.DescUUTValue = p.AscUUTValue;

                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(p);
                            }
                        }
                    }
                    // The standard bit is applied after the loops even when AsFoundCycles is 0 and
                    // no points were read.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == TestDataType.AsLeft || scanedTask.TaskData.Status == TestDataType.AsFoundAsLeft)
                {
                    // When AsLeftCycles is 0 the loop is skipped, and AsFoundData keeps an empty
                    // point list while the as-left standard bit below is still applied.
                    for (int iCycle = 0; iCycle < scanedTask.TaskData.AsLeftCycles; iCycle++)
                    {
                        ascDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        descDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                        // Same even split as the as-found loop, here using the as-left list and
                        // cycle count.
                        int pointCount =scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        // With 12 entries and 3 cycles, pointCount is 4, and cycle 2 reads entries
                        // 8 to 11.
                        for (int i = iCycle * pointCount; i < iCycle * pointCount + pointCount; i++)
                        {
                            Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                            point.SequenceNumber = i + 1;
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            
                            // The same modulo rule as the as-found loop applies.
                            // CalibrationPointValue must hold at least pointCount entries, or this
                            // index throws into the outer catch.
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % pointCount];
                   
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                            // The as-left process mode chooses between four-column and one-way
                            // reading here, although the points are stored in AsFoundData.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Round || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Up)
                            {
                                RoundTripIPConvertersSetPointData p = new RoundTripIPConvertersSetPointData();
                                // These points belong to AsFoundData even though they are read
                                // from the as-left list. This matches the branch condition above.
                                p.TestData = calibrationRecord.AsFoundData;
                                p.CalibrationPoint = point;
                                p.SequenceNumber = i + 1;
                                p.CycleIndex = iCycle;

                                double temStandardValuesUpDouble = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temStandardValuesUpDouble))
                                    p.AscRefValue = temStandardValuesUpDouble;
                                else
                                    p.AscRefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out temStandardValuesUpDouble))
                                    p.DescRefValue = temStandardValuesUpDouble;
                                else
                                    p.DescRefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temStandardValuesUpDouble))
                                    p.AscUUTValue = temStandardValuesUpDouble;
                                else
                                    p.AscUUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out temStandardValuesUpDouble))
                                    p.DescUUTValue = temStandardValuesUpDouble;
                                else
                                    p.DescUUTValue = double.NaN;

                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(p);

                            }
                            else//单程
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                RoundTripIPConvertersSetPointData p = new RoundTripIPConvertersSetPointData();
                                // One-way as-left readings also go to AsFoundData, read from the
                                // Up columns only and mirrored into the descending values.
                                p.TestData = calibrationRecord.AsFoundData;
                                p.CalibrationPoint = point;
                                p.SequenceNumber = i + 1;
                                p.CycleIndex = iCycle;


                                double temStandardValuesUpDouble = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temStandardValuesUpDouble))
                                    p.AscRefValue = temStandardValuesUpDouble;
                                else
                                    p.AscRefValue = double.NaN;

                                p.DescRefValue = p.AscRefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temStandardValuesUpDouble))
                                    p.AscUUTValue = temStandardValuesUpDouble;
                                else
                                    p.AscUUTValue = double.NaN;

                                p.DescUUTValue = p.AscUUTValue;

                                ((JJG23_1989_TestData)calibrationRecord.AsFoundData).PressureData.Add(p);
                            }
                        }
                    }
                    // The as-left standard bit is written to AsFoundData because, in this branch,
                    // that run holds the as-left readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
                // A separate as-left set is built only in calibration mode or under ISO17025.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) //检定校准模式
                {
                    // In these modes the as-found block above has also run. AsFoundData then holds
                    // the as-found list, and AsLeftData gets the as-left list read here.
                    for (int iCycle = 0; iCycle < scanedTask.TaskData.AsLeftCycles; iCycle++)
                    {
                        // An empty as-left list gives pointCount 0 and an empty slice, so each
                        // cycle adds nothing and AsLeftData keeps an empty point list.
                        int pointCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = iCycle * pointCount; i < iCycle * pointCount + pointCount; i++)
                        {
                            Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo();
                            point.SequenceNumber = i + 1;
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[i % pointCount];
                          
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                            // Round and Up read all four as-left columns. Other modes read only
                            // the Up columns and mirror them into the descending values.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Round || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Up)
                            {
                                RoundTripIPConvertersSetPointData p = new RoundTripIPConvertersSetPointData();
                                // This is the only block that adds points to AsLeftData. In every
                                // other mode its point list stays empty.
                                p.TestData = calibrationRecord.AsLeftData;
                                p.CalibrationPoint = point;
                                p.SequenceNumber = i + 1;
                                p.CycleIndex = iCycle;

                                double temStandardValuesUpDouble = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temStandardValuesUpDouble))
                                    p.AscRefValue = temStandardValuesUpDouble;
                                else
                                    p.AscRefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out temStandardValuesUpDouble))
                                    p.DescRefValue = temStandardValuesUpDouble;
                                else
                                    p.DescRefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temStandardValuesUpDouble))
                                    p.AscUUTValue = temStandardValuesUpDouble;
                                else
                                    p.AscUUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out temStandardValuesUpDouble))
                                    p.DescUUTValue = temStandardValuesUpDouble;
                                else
                                    p.DescUUTValue = double.NaN;
                            
                                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData.Add(p);
                            }
                            else//单程
                            {
                                RoundTripIPConvertersSetPointData p = new RoundTripIPConvertersSetPointData();
                                p.TestData = calibrationRecord.AsLeftData;

                                p.CalibrationPoint = point;
                                p.SequenceNumber = i + 1;
                                p.CycleIndex = iCycle;


                                double temStandardValuesUpDouble = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out temStandardValuesUpDouble))
                                    p.AscRefValue = temStandardValuesUpDouble;
                                else
                                    p.AscRefValue = double.NaN;

                                p.DescRefValue = p.AscRefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out temStandardValuesUpDouble))
                                    p.AscUUTValue = temStandardValuesUpDouble;
                                else
                                    p.AscUUTValue = double.NaN;

                                p.DescUUTValue = p.AscUUTValue;

                                ((JJG23_1989_TestData)calibrationRecord.AsLeftData).PressureData.Add(p);
                            }
                        }
                    }
                    // AsLeftData takes the as-left standard bit only when this block runs.
                    // Otherwise it keeps the count derived from the resolution.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // This decides which runs survive. InitialData keeps only as-found. AsLeft in
                // verification mode (JJG, not calibration mode) keeps AsFoundData, which holds the
                // as-left readings; otherwise it keeps only AsLeftData. AsLeft1 in verification
                // mode keeps only as-found; otherwise it keeps both.
                switch (scanedTask.TaskData.Status)
                {
                    // For AsFound only the as-found run is kept, even in calibration mode, where
                    // an as-left set was also built.
                    case TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.AsLeft:
                        // In verification mode the as-left readings sit in AsFoundData and
                        // AsLeftData has no points, so AsLeftData is the one dropped. In any other
                        // mode AsFoundData is dropped instead.
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//检定模式
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // For AsFoundAsLeft outside verification mode both runs stay, and both are
                    // calculated below.
                    case TestDataType.AsFoundAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//检定模式
                        {
                            calibrationRecord.AsLeftData = null;
                        }

                        break;
                    default:
                        break;
                }

                //4、计算检定数据
                try
                {
                    // Each run is given the final UUTInfo before Calculate, so the calculation
                    // sees the accuracy, ranges and resolution set above.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // When both runs exist, the as-left result is set second, so it becomes the
                    // record's result.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // A calculation failure is only logged. The record is still saved and its
                    // number still appended, and CalibrationResult holds whatever was set before
                    // the failing run.
                    Cal2Logger.Instance.Exception(ex);
                }


                // Saving comes after calculation, so the stored record carries the computed
                // results. The record number is appended only when this call returns without
                // throwing.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Record numbers accumulate across tasks in the caller's string, each one
                // bracketed and followed by two spaces.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception e)
            {
                // Any failure in the steps above, including the null and cast cases noted earlier,
                // is shown to the user under the task name and then logged.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(e);
                // RunTestMode is called only on this failure path, after the message and the log
                // entry.
                RunTestMode(scanedTask);
            }
        }
    }
}
