/*
 * Builds one pressure transmitter calibration record from a scanned calibrator task and saves it
 * for the data center. RunTestMode2 runs first, and then the record is filled in a fixed order.
 * The device info comes from the task and, when a product matches, from the stored UUT. Next come
 * the default UUT profile and its items, then accuracy, resolution and output signal, then the
 * interval, due date, norms and business type. Last, a shared point profile is built, and the
 * task's string readings are turned into set point data for each cycle. The status, the profile's
 * standard type and the global calibration mode flag decide which data sets are built, kept and
 * calculated, before the record is saved and its number is appended to recordNos.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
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
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;
    using UUT = Cal2.DomainModel.UUT;
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入压力变送器校准记录
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <param name="calibrationRecord"></param>
        public void ImportTransmitterData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos, ref UUT tempUUT)
        {
            // 运行准备工作
            RunTestMode2(ref scanedTask);

            // Any exception below aborts this task only: the user sees the task name with an
            // import failure message, the error is logged, and RunTestMode runs. The record is not
            // saved, and recordNos is not extended.
            try
            {
                #region 被校压力变送器校准信息

                // A new transmitter info object replaces whatever UUTInfo the record held.
                // Everything below fills this object.
                calibrationRecord.UUTInfo = new PressureTransmitterInfo();
                // The type is taken from the view model's uutTypeList by the pressure transmitter
                // type ID. If several entries match, the first in list order is used.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_TRANSMITTER).FirstOrDefault();
                // The classification is always the pressure instruments group, whatever type was
                // found above.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                // This dereferences the found type. If no UUT type matches, FirstOrDefault returns
                // null and the outer handler reports the task as failed.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                //
                // 如果不匹配被校产品型号，则仅仅记录器件编号、制造商、量程、单位、精度等信息。
                //
                if (this.IsNotMatchUUT)
                {
                    // Without a matched product model, the task name becomes the factory number
                    // and no stored UUT details are loaded.
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;

                }
                else
                {
                    // GetUUTDetailInfo may replace the record and fill tempUUT. The interval
                    // section below reads tempUUT.
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName, ref tempUUT);
                }

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range =
                    new PressureRange(scanedTask.TaskData.OutputingLow,
                                      scanedTask.TaskData.OutputingHigh,
                                      GetValidOutputUnit(scanedTask.TaskData));

                // Much of what follows depends on this default profile for the chosen type. Its
                // StandardType picks the accuracy type, business type, JJGCalibrationMode and the
                // down-series handling. Its IndustryNorms fill the norm fields, and its
                // CalibrationItemList becomes the record's item config.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Both Init and the settings load take a collection, so the single profile is
                // wrapped in a new one-element collection each time. Init runs before the stored
                // item settings are loaded onto the same profile.
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // Loading the settings after Init means the stored calibration item settings are
                // applied to items that Init has already prepared.
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // The item config is taken from the profile only after both Init and the settings
                // load have run on it.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
                // The accuracy type follows the profile's standard: JJG uses a verification level,
                // and anything else uses percent of full span.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
                }

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();

                // The lookup exists only for its exception, and the matched value is thrown away.
                // An empty AccuracyList, or any other exception in the lookup, also reaches the
                // catch, so the task's accuracy is then registered as custom.
                try
                {
                    // First throws when no configured accuracy grade lies within 0.00001 of the
                    // task's FSPercent. That exception is the signal for the catch below to
                    // register the value as a custom accuracy.
                    var value = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => (Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001)).First();
                }
                catch
                {
                    // The grade is added to the in-memory custom list before the settings are
                    // written. The joined string saved below therefore already includes it.
                    GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);
                    // The whole custom accuracy list is written back as one colon-joined string.
                    // Any earlier custom values therefore stay in the saved setting alongside the
                    // new one.
                    SystemSetDAO da = new SystemSetDAO("", "CalSettings");
                    // The value goes to the CalSettings section under the key CustomAccuracyList
                    // with the TransmitterPressureGauge entry, through a new SystemSetDAO made for
                    // this write only.
                    da.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge",
                        DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    // Save runs only inside this catch. The settings store is written only when
                    // the task's accuracy is not within 0.00001 of any configured grade.
                    da.Save();
                }

                // A pressure type outside A, D and G leaves SensorType at its default.
                switch (scanedTask.TaskData.PressureType)
                {
                    // Each task pressure type maps to the sensor type with the same letter.
                    case PressureType.A:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.D:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.G:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;
                        break;
                }

                // SetRecordNo runs first. The task name with RecordNoPrefix is only a fallback
                // when it leaves RecordNo null or empty.
                SetRecordNo(calibrationRecord);
                // For example, if SetRecordNo leaves RecordNo empty, a prefix "P" and a task name
                // "T01" give the record number "PT01".
                if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo)) calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskData.TaskName;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();

                // This sets the resolution from the status for every device. The HART branch below
                // can replace it for Percent and PV outputs. For example, AsLeftCouloMBitNum 4
                // gives 1/10^2 = 0.01.
                switch (scanedTask.TaskData.Status)
                {
                    // The resolution is 10 to the power of minus (digits - 2). For example, 5
                    // digits gives 1/10^3 = 0.001, rounded to 7 decimals.
                    case TestDataType.AsFound:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundCouloMBitNum - 2), 7);
                        // AsFound reads only the as-found digit count. The as-left count is not
                        // used for this status.
                        break;
                    // AsLeftAsReceived takes its digit count from the as-left data, the same as
                    // AsLeft.
                    case TestDataType.AsLeft:
                    case TestDataType.AsFoundAsLeft:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftCouloMBitNum - 2), 7);
                        break;
                    // Any other status leaves Resolution at its default.
                    default:
                        break;
                }
                //
                // 2014-09-01 对于HART类型的变送器，从数据库的uuttype表获取压力变送器的输出类型。
                // 即输出为电信号还是数字信号。
                //
                if (scanedTask.TaskData.IsHARTXmit)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();

                    // Only HART devices get a process item. The choice can also replace the
                    // resolution that the status switch set.
                    switch (scanedTask.TaskData.HARTXmitVType)
                    {
                        // AO sets only the process item, so the resolution from the status switch
                        // stays.
                        case HartProcessItem.AO:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.AO;
                            break;
                        // Percent always gets a resolution of 1/10^3 = 0.001, whatever digit
                        // counts the task holds.
                        case HartProcessItem.Percent:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.Percent;
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, 3), 7);
                            break;
                        // PV takes the resolution from the standard digit count directly, without
                        // the minus 2 used by the status switch. For example, 4 standard digits
                        // gives 1/10^4 = 0.0001, while 4 CouloMB digits gave 0.01 above.
                        case HartProcessItem.PV:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.PV;
                            // This nested switch runs only for PV, so the resolution depends both
                            // on the process item and on the status.
                            switch (scanedTask.TaskData.Status)
                            {
                                // AsFound uses AsFoundStandardBit for the PV resolution.
                                case TestDataType.AsFound:
                                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit), 7);

                                    break;
                                case TestDataType.AsLeft:
                                // AsLeft and AsFoundAsLeft both use AsLeftStandardBit for the PV
                                // resolution.
                                case TestDataType.AsFoundAsLeft:
                                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit), 7);
                                    break;
                                // For any other status, PV keeps whatever the status switch above
                                // left, which for such a status is the default.
                                default:
                                    break;
                            }

                            break;
                        // Loop, like AO, sets only the process item and keeps the earlier
                        // resolution.
                        case HartProcessItem.Loop:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP;
                            break;
                        // Any other HART item leaves HARTProcessItem unset and keeps the earlier
                        // resolution.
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

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction =
                    scanedTask.TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.Linear
                    ? Cal2.DomainModel.TransferFunction.Linear
                    : Cal2.DomainModel.TransferFunction.Square;

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
                #endregion

                #region 校准信息

                #region 校准有效期
                // The UUT's own interval is used only when both the value and the date type are
                // present. Otherwise the interval comes from the period table for this UUT info,
                // which may leave both unset.
                if (tempUUT != null && tempUUT.CalInterval != null && tempUUT.CalIntervalDateType != null)
                {
                    // Both interval values come from tempUUT together. The record never mixes the
                    // UUT's interval with a date type from the period table.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = tempUUT.CalInterval == null ? null : (int)tempUUT.CalInterval;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = tempUUT.CalIntervalDateType == null ? null : (int)tempUUT.CalIntervalDateType;
                }
                else
                {
                    // The period table is queried with the UUT info as it has been filled so far
                    // in this method.
                    CalibratingPeriodDefinition period = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    // When no period is found, CalIntervalValue and CalIntervalDateType keep
                    // whatever values the record already held.
                    if (period != null)
                    {
                        // The period gives the number, and its DateType supplies the ID stored as
                        // the date type.
                        calibrationRecord.CalibrationInfo.CalIntervalValue = period.Value;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = period.DateType.ID;
                    }
                }

                // The full list of interval date types is attached to the record here, before the
                // due date is worked out from the calibration date and interval.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // CalIntervalValue is cast to int. If neither source supplied an interval, the
                // cast throws and the outer handler reports the task as failed.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate,
                    (int)calibrationRecord.CalibrationInfo.CalIntervalValue,
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                #endregion

                #region 行业规范
                // The first norm becomes the record's current norm. All norms are copied into the
                // serializable list.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null
                    && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // The code and the name both come from the first norm in the profile's
                    // IndustryNorms order. The null and count checks above guard ElementAt(0).
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A new list replaces any norm list the record held. The result contains
                    // exactly the profile's norms, in the same order.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                    foreach (var ind in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        //当前规范
                        var sind = new SerializableIndustryNorm(ind);
                        // Each profile norm is wrapped in its own SerializableIndustryNorm before
                        // it is added.
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(sind);
                    }
                }
                //
                //如果是2011计量规范，则使用校准模式
                //
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // JJG profiles are recorded as verification business, and every other standard
                    // is recorded as calibration.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // Under JJG the global calibration mode flag decides JJGCalibrationMode. For
                    // all other standards it is always true.
                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
                    {
                        // Under JJG, JJGCalibrationMode therefore ends up equal to the global
                        // IsCalibrationMode flag.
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
                    // Outside JJG the flag is set to true whatever the global mode is.
                    calibrationRecord.JJGCalibrationMode = true;
                }
                #endregion

                #region 校准项目
                // This repeats the item initialisation done after the profile was loaded, so the
                // item config reflects settings loaded at this point.
                CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // The settings load again follows Init on the same profile, the same order as when
                // the profile was first loaded.
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                // The item config is reassigned from the profile after the second load.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                #endregion

                #region 测试配置
                // The profile collects range, tapping, point counts, points and cycles from the
                // task. It is then handed to both test data objects.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                // The range comes from the UUT info, which was built from the task's output low,
                // output high and valid output unit.
                profile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;
                // The tapping flag is copied straight from the task data.
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                // The counts are split by sign: points >= 0 are set points, and points < 0 are
                // negative set points. Zero counts as a positive point.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // For example, task points -10, 0, 50 and 100 give SetPointNumber 3 and
                // NegativeSetPointNumber 1.
                profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                // A fresh points collection is built, so the profile holds only the points listed
                // in this task.
                profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // Every task point is added, negative ones included, in the order the task lists
                // them.
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    // Points are rounded to 7 decimals and numbered from 1 in task order.
                    CalibrationPointInfo item = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    // The profile's point numbering starts at 1. The first task point gets 1 and
                    // the fourth gets 4.
                    item.SequenceNumber = i + 1;
                    profile.Points.Add(item);
                }

                // Cycles come from the as-left data for both AsLeft and AsLeftAsReceived. Any
                // other status leaves Cycles at its default.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.AsFound:
                        // Cycles is copied from the as-found cycle count only for AsFound status.
                        profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.AsLeft:
                    case TestDataType.AsFoundAsLeft:
                        profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                }

                #endregion

                #region 测试数据

                // Both test data objects share the same profile instance. A DivisionMethod set
                // through one is seen by the other.
                calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo,
                    profile,
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // Both data objects get the same global DigitalPressureGauge accuracy as their
                // third argument.
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo,
                    profile,
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                // These starting lists are replaced at the top of every cycle below. Each cycle
                // collects only its own up and down entries.
                ObservableCollection<PressureTransmitterSetPointData> firstSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                ObservableCollection<PressureTransmitterSetPointData> secondSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();

                // As-found readings are built when not in calibration mode, under ISO17025, or
                // when the task only has as-received data. Otherwise the as-left readings fill
                // AsFoundData in the branch below.
                if (!GlobalParam.Instance.IsCalibrationMode
                    || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025
                    || scanedTask.TaskData.Status == TestDataType.AsFound)
                {

                    // The UUT and reference digit counts are both set from AsFoundStandardBit. The
                    // RefEMFString values below are rounded through the entry's TestData with this
                    // count.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    // This branch reads AsFoundCalibrationDataList whenever calibration mode is
                    // off, whatever the task status. With zero cycles nothing is added and the
                    // division inside the loop is never reached.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsFoundCycles; cycleIndex++)
                    {
                        // Fresh lists for each cycle make sure each cycle's down entries are
                        // reversed only within that cycle.
                        firstSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        secondSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();

                        //单循环列表长度
                        var onceListCont = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // For example, 15 entries over 3 cycles give onceListCont 5, so cycle
                        // index 1 reads entries 5 to 9. Integer division drops any remainder: 16
                        // entries over 3 cycles still give 5, and entry 15 is never read.
                        for (int dataIndex = cycleIndex * onceListCont; dataIndex < cycleIndex * onceListCont + onceListCont; dataIndex++)
                        {
                            // A new point object is made for each data entry. It is separate from
                            // the points in the profile built earlier.
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            // The point's SequenceNumber keeps counting across cycles, so the
                            // second cycle of 5 gives 6 to 10. The entries' own SequenceNumber
                            // restarts at 1 in each cycle.
                            point.SequenceNumber = dataIndex + 1;
                            // Each point carries the same output unit that was used for the
                            // transmitter range.
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            // dataIndex % onceListCont maps every cycle back to the same set
                            // point. For example, with 5 per cycle, index 7 uses point 2
                            // (zero-based). CalibrationPointValue must hold at least onceListCont
                            // entries.
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[dataIndex % onceListCont];
                            // The set point is rounded to 7 decimals, the same rounding the
                            // profile's points received.
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                            // For decreasing or up-and-down runs, the down reading comes from its
                            // own fields. Otherwise the up reading is copied into the down entry
                            // below.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.IncreasingAndDecreasing
                                || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Decreasing)
                            {
                                // The up and down entries are built from the same point object and
                                // belong to AsFoundData.
                                PressureTransmitterSetPointData setPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                // Up entries are numbered 1 to onceListCont in each cycle,
                                // following the position of their set point.
                                setPointData1.SequenceNumber = dataIndex % onceListCont + 1;
                                // Down entries are numbered after the up entries, in reverse. With
                                // 5 points per cycle, index 0 gets 10 and index 4 gets 6. This
                                // matches the reverse order in which they are appended below.
                                setPointData2.SequenceNumber = 2 * onceListCont - dataIndex % onceListCont;
                                // CycleIndex is 1-based, so the first cycle is 1.
                                setPointData1.CycleIndex = cycleIndex + 1;
                                setPointData2.CycleIndex = cycleIndex + 1;
                                // Each entry's DataDigits equals the as-found standard digit
                                // count, the same value used for the data set's digits.
                                setPointData1.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointData2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                // CalibrationPoint is set to the same point that was given to the
                                // constructor.
                                setPointData1.CalibrationPoint = point;
                                setPointData2.CalibrationPoint = point;


                                // TryParse always overwrites num and sets it to 0 on failure, so
                                // the else branches below set NaN explicitly.
                                double num = double.NaN;
                                // Unparseable readings become NaN rather than failing the import.
                                // Later calculation must tolerate NaN points.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[dataIndex].StandardValueUp, out num))
                                {
                                    // The up reference value is the standard's reading on the
                                    // upward run.
                                    setPointData1.RefValue = num;
                                }
                                else
                                    setPointData1.RefValue = double.NaN;

                                // TryParse without a culture argument uses the current culture's
                                // number format, so readings are parsed with the machine's decimal
                                // separator.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[dataIndex].StandardValueDown, out num))
                                {
                                    // The down reference value comes from the standard's reading
                                    // on the downward run.
                                    setPointData2.RefValue = num;

                                }
                                else
                                    setPointData2.RefValue = double.NaN;

                                // The UUT readings are parsed the same way, with NaN for
                                // unparseable text.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[dataIndex].ReadingValueUp, out num))
                                {
                                    setPointData1.UUTValue = num;
                                }
                                else
                                    setPointData1.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[dataIndex].ReadingValueDown, out num))
                                {
                                    setPointData2.UUTValue = num;
                                }
                                else
                                    setPointData2.UUTValue = double.NaN;

                                // The reference pressure is converted to the electrical output
                                // value only for electric-signal outputs. It is rounded to the
                                // reference digit count.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                                {
                                    // The conversion runs only for an electric-signal output.
                                    // Otherwise RefEMF and RefEMFString keep their defaults.
                                    setPointData1.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    // The down entry is converted from its own reference value,
                                    // independently of the up entry.
                                    setPointData2.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                    setPointData2.RefEMFString = DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                }

                                // The up and down entries go to their lists at the same index, so
                                // position i in both lists refers to the same set point.
                                firstSetPointDataList.Add(setPointData1);
                                secondSetPointDataList.Add(setPointData2);
                            }
                            else
                            {
                                // This branch covers every process mode other than
                                // IncreasingAndDecreasing and Decreasing.
                                PressureTransmitterSetPointData setPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                setPointData1.SequenceNumber = dataIndex % onceListCont + 1;
                                setPointData2.SequenceNumber = 2 * onceListCont - dataIndex % onceListCont;
                                setPointData1.CycleIndex = cycleIndex + 1;
                                setPointData2.CycleIndex = cycleIndex + 1;
                                setPointData1.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointData2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointData1.CalibrationPoint = point;
                                setPointData2.CalibrationPoint = point;

                                double num = double.NaN;
                                // Only the Up fields are read here. The down string fields of the
                                // entry are ignored.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[dataIndex].StandardValueUp, out num))
                                {
                                    setPointData1.RefValue = num;
                                }
                                else
                                    setPointData1.RefValue = double.NaN;
                                // In increasing-only mode the down entry mirrors the up reading,
                                // so both lists always have the same length.
                                setPointData2.RefValue = setPointData1.RefValue;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[dataIndex].ReadingValueUp, out num))
                                {
                                    setPointData1.UUTValue = num;
                                }
                                else
                                    setPointData1.UUTValue = double.NaN;
                                // The down UUT value is the same number as the up one, NaN
                                // included.
                                setPointData2.UUTValue = setPointData1.UUTValue;

                                // The electric conversion matches the other branch, so mirrored
                                // entries get equal RefEMF values.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                                {
                                    setPointData1.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData2.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                    setPointData2.RefEMFString = DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                }

                                // Both lists still grow together even though the down entries hold
                                // only mirrored values.
                                firstSetPointDataList.Add(setPointData1);
                                secondSetPointDataList.Add(setPointData2);
                            }
                        }
                        // DivisionMethod is reset on each cycle. Its final value is the one from
                        // the last cycle.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        // Up entries are appended after those of earlier cycles.
                        // SourcePressureData therefore runs cycle 1 up, cycle 1 down, cycle 2 up,
                        // and so on.
                        for (int i = 0; i < firstSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(firstSetPointDataList[i]);
                        }
                        // Down readings are appended in reverse so the series runs up and then
                        // back down. This is done for JJG even when the run was increasing only,
                        // using the mirrored values.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                            || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.IncreasingAndDecreasing)
                        {
                            // In Decreasing mode under a non-JJG standard this block is skipped.
                            // The parsed down readings are then not appended, and DivisionMethod
                            // stays OneWay.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Iterating from the end gives sequence numbers 6, 7, 8, 9, 10 for a
                            // cycle of 5 points. Each cycle then reads 1 to 10, and the down half
                            // starts at the last set point.
                            for (int i = secondSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(secondSetPointDataList[i]);
                            }
                        }

                    }

                }
                else if (scanedTask.TaskData.Status == TestDataType.AsLeft || scanedTask.TaskData.Status == TestDataType.AsFoundAsLeft)
                {
                    // In this branch the as-left readings are stored in AsFoundData, using the
                    // as-left digits, cycles and process mode.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // Both digit counts come from AsLeftStandardBit, so the RefEMFString rounding
                    // in this branch uses the as-left count.
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // The loop runs AsLeftCycles times, and zero cycles adds nothing.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsLeftCycles; cycleIndex++)
                    {
                        firstSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        secondSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();

                        //单循环列表长度
                        var onceListCont = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        // The slicing matches the as-found loop but divides
                        // AsLeftCalibrationDataList by AsLeftCycles.
                        for (int dataIndex = cycleIndex * onceListCont; dataIndex < cycleIndex * onceListCont + onceListCont; dataIndex++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = dataIndex + 1;
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            // Set points come from the same task point list, indexed by position
                            // within the cycle.
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[dataIndex % onceListCont];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);


                            // The as-left process mode decides whether the down fields are parsed
                            // or mirrored.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IncreasingAndDecreasing
                                || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Decreasing)
                            {
                                // These entries belong to AsFoundData even though they come from
                                // the as-left list.
                                PressureTransmitterSetPointData setPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                setPointData1.SequenceNumber = dataIndex % onceListCont + 1;
                                // The down entries get the same reverse numbering as in the
                                // as-found loop.
                                setPointData2.SequenceNumber = 2 * onceListCont - dataIndex % onceListCont;
                                setPointData1.CycleIndex = cycleIndex + 1;
                                setPointData2.CycleIndex = cycleIndex + 1;
                                setPointData1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData1.CalibrationPoint = point;
                                setPointData2.CalibrationPoint = point;

                                double num = double.NaN;
                                // Readings come from the as-left list at the same dataIndex used
                                // for the point.
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].StandardValueUp, out num))
                                {
                                    setPointData1.RefValue = num;
                                }
                                else
                                    setPointData1.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].StandardValueDown, out num))
                                {
                                    setPointData2.RefValue = num;

                                }
                                else
                                    setPointData2.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].ReadingValueUp, out num))
                                {
                                    setPointData1.UUTValue = num;
                                }
                                else
                                    setPointData1.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].ReadingValueDown, out num))
                                {
                                    setPointData2.UUTValue = num;
                                }
                                else
                                    setPointData2.UUTValue = double.NaN;

                                // The electric conversion only runs when the output signal type is
                                // ElectricSignal.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                                {
                                    setPointData1.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData2.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                    setPointData2.RefEMFString = DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                }
                                // The up and down entries stay paired by index, as in the as-found
                                // loop.
                                firstSetPointDataList.Add(setPointData1);
                                secondSetPointDataList.Add(setPointData2);
                            }
                            else
                            {
                                // This branch handles modes other than IncreasingAndDecreasing and
                                // Decreasing.
                                PressureTransmitterSetPointData setPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);
                                setPointData1.SequenceNumber = dataIndex % onceListCont + 1;
                                setPointData2.SequenceNumber = 2 * onceListCont - dataIndex % onceListCont;
                                setPointData1.CycleIndex = cycleIndex + 1;
                                setPointData2.CycleIndex = cycleIndex + 1;
                                setPointData1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData1.CalibrationPoint = point;
                                setPointData2.CalibrationPoint = point;

                                double num = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].StandardValueUp, out num))
                                {
                                    setPointData1.RefValue = num;
                                }
                                else
                                    setPointData1.RefValue = double.NaN;
                                // The down reference mirrors the up reference.
                                setPointData2.RefValue = setPointData1.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].ReadingValueUp, out num))
                                {
                                    setPointData1.UUTValue = num;
                                }
                                else
                                    setPointData1.UUTValue = double.NaN;
                                // The down UUT value mirrors the up UUT value.
                                setPointData2.UUTValue = setPointData1.UUTValue;

                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                                {
                                    setPointData1.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData2.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                    setPointData2.RefEMFString = DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                }

                                firstSetPointDataList.Add(setPointData1);
                                secondSetPointDataList.Add(setPointData2);
                            }
                        }
                        // The shared profile's DivisionMethod is reset to OneWay at the end of
                        // each cycle.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        // Up entries are appended in order, after those of earlier cycles.
                        for (int i = 0; i < firstSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(firstSetPointDataList[i]);
                        }

                        // The JJG or IncreasingAndDecreasing test matches the as-found loop but
                        // reads the as-left process mode.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                            || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IncreasingAndDecreasing)
                        {
                            // DivisionMethod becomes Symmetric whenever the down series is
                            // appended.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Down entries are appended in reverse, giving sequence numbers that
                            // follow the up entries.
                            for (int i = secondSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(secondSetPointDataList[i]);
                            }
                        }
                    }
                }

                //JJG模式下，不需要离去数据
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // This block also runs for AsFound status in calibration mode or under
                    // ISO17025. The status switch below then discards AsLeftData.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // The loop runs AsLeftCycles times, so zero cycles leaves AsLeftData without
                    // source entries.
                    for (int cycleIndex = 0; cycleIndex < scanedTask.TaskData.AsLeftCycles; cycleIndex++)
                    {
                        firstSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();
                        secondSetPointDataList = new ObservableCollection<PressureTransmitterSetPointData>();

                        //单循环列表长度
                        var onceListCont = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        // Each cycle reads its own slice of onceListCont as-left entries.
                        for (int dataIndex = cycleIndex * onceListCont; dataIndex < cycleIndex * onceListCont + onceListCont; dataIndex++)
                        {
                            CalibrationPointInfo point = new CalibrationPointInfo();
                            point.SequenceNumber = dataIndex + 1;
                            // The unit is the same valid output unit used for the range and the
                            // as-found points.
                            point.Unit = GetValidOutputUnit(scanedTask.TaskData);
                            point.SetPoint = scanedTask.TaskData.CalibrationPointValue[dataIndex % onceListCont];
                            point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IncreasingAndDecreasing
                                || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Decreasing)
                            {
                                // Here the entries belong to AsLeftData, unlike the as-left
                                // entries built for AsFoundData above.
                                PressureTransmitterSetPointData setPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                setPointData1.SequenceNumber = dataIndex % onceListCont + 1;
                                setPointData2.SequenceNumber = 2 * onceListCont - dataIndex % onceListCont;
                                setPointData1.CycleIndex = cycleIndex + 1;
                                setPointData2.CycleIndex = cycleIndex + 1;
                                setPointData1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointData1.CalibrationPoint = point;
                                setPointData2.CalibrationPoint = point;


                                double num = double.NaN;
                                // The up reference text is parsed with NaN on failure.
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].StandardValueUp, out num))
                                {
                                    setPointData1.RefValue = num;
                                }
                                else
                                    setPointData1.RefValue = double.NaN;

                                // The down reference has its own field in this mode.
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].StandardValueDown, out num))
                                {
                                    setPointData2.RefValue = num;

                                }
                                else
                                    setPointData2.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].ReadingValueUp, out num))
                                {
                                    setPointData1.UUTValue = num;
                                }
                                else
                                    setPointData1.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].ReadingValueDown, out num))
                                {
                                    setPointData2.UUTValue = num;
                                }
                                else
                                    setPointData2.UUTValue = double.NaN;

                                // The conversion is applied only for electric-signal outputs.
                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                                {
                                    setPointData1.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData2.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                    setPointData2.RefEMFString = DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                }

                                // The up and down entries are added at matching indexes.
                                firstSetPointDataList.Add(setPointData1);
                                secondSetPointDataList.Add(setPointData2);
                            }
                            else
                            {
                                // This branch mirrors the up values into the down entry for the
                                // remaining process modes.
                                PressureTransmitterSetPointData setPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);
                                setPointData1.SequenceNumber = dataIndex % onceListCont + 1;
                                setPointData2.SequenceNumber = 2 * onceListCont - dataIndex % onceListCont;
                                setPointData1.CycleIndex = cycleIndex + 1;
                                setPointData2.CycleIndex = cycleIndex + 1;
                                setPointData1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                // Unlike the other branches, CalibrationPoint is not assigned
                                // here; the point is passed only to the constructor.
                                setPointData2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                // The starting value 0 is overwritten by TryParse, just as the NaN
                                // starts are in the other branches.
                                double num = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].StandardValueUp, out num))
                                {
                                    setPointData1.RefValue = num;
                                }
                                else
                                    setPointData1.RefValue = double.NaN;
                                // The down reference copies the up reference.
                                setPointData2.RefValue = setPointData1.RefValue;


                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[dataIndex].ReadingValueUp, out num))
                                {
                                    setPointData1.UUTValue = num;
                                }
                                else
                                    setPointData1.UUTValue = double.NaN;
                                // The down UUT value copies the up UUT value.
                                setPointData2.UUTValue = setPointData1.UUTValue;

                                if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                                {
                                    setPointData1.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData1.RefValue);
                                    setPointData1.RefEMFString = DecimalDigitsRound.Round(setPointData1.RefEMF, setPointData1.TestData.ReferenceDecimalDigits);
                                    setPointData2.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                    setPointData2.RefEMFString = DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                }

                                firstSetPointDataList.Add(setPointData1);
                                secondSetPointDataList.Add(setPointData2);
                            }
                        }
                        // AsLeftData shares its profile with AsFoundData, so this also resets the
                        // value the as-found loop left. The last as-left cycle decides the final
                        // DivisionMethod for both.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        // Up entries of this cycle are appended to AsLeftData's source list in
                        // order.
                        for (int i = 0; i < firstSetPointDataList.Count; i++)
                        {
                            (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(firstSetPointDataList[i]);
                        }
                        // JJG, or an IncreasingAndDecreasing as-left run, adds the down half.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG
                            || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IncreasingAndDecreasing)
                        {
                            // Symmetric is set only when the down half is added.
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // The reverse loop keeps the up-then-down order within each cycle.
                            for (int i = secondSetPointDataList.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(secondSetPointDataList[i]);
                            }
                        }
                    }
                }


                // Unused data sets are dropped by status. AsReceived keeps only as-found data.
                // AsLeft keeps AsFoundData when not in calibration mode under JJG, and otherwise
                // keeps only AsLeftData. AsLeftAsReceived drops as-left data only in that same JJG
                // case.
                switch (scanedTask.TaskData.Status)
                {
                    // For AsFound, as-left data is dropped even when the block above filled it.
                    case TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.AsLeft:
                        // With calibration mode off under JJG, AsFoundData holds readings from the
                        // as-found list and AsLeftData was never filled, so the as-left set is
                        // dropped. In every other case the as-left set is kept.
                        if (!GlobalParam.Instance.IsCalibrationMode
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // Outside that JJG case, AsFoundAsLeft keeps both data sets.
                    case TestDataType.AsFoundAsLeft:
                        if (!GlobalParam.Instance.IsCalibrationMode
                            && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    // Any other status keeps both data sets as built.
                    default:
                        break;

                }

                #endregion

                #region 计算校准结果
                // A calculation failure is logged, and the record is still saved with whatever
                // result was set.
                try
                {
                    // The null check follows the status switch, so only the kept data sets are
                    // calculated.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        // UUTInfo is set again before Calculate so that the calculation uses the
                        // final device info.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        // The calculation reads the source data built above, and its TestResult is
                        // taken only after Calculate returns.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // The as-left set is calculated after the as-found set.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        // The calculation runs on the as-left data with the same final UUT info.
                        calibrationRecord.AsLeftData.Calculate();
                        // When both sets exist, the as-left result overwrites the as-found result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // The error is only logged and not rethrown, so the save below still runs.
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion

                #endregion

                // The save runs only when every step above succeeded, except a calculation
                // failure, which was logged and passed over.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Each saved record number is appended in brackets followed by two spaces, for
                // example "[R1]  [R2]  ".
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // A message naming the failed task is shown with localized text, once for each
                // task that fails.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception is logged after the message is shown.
                Cal2Logger.Instance.Exception(ex);
                // RunTestMode receives the task by value here, unlike the ref call to RunTestMode2
                // at the start.
                RunTestMode(scanedTask);
            }
        }
    }
}
