/*
 * Turns one scanned pressure-transmitter task into a complete calibration record and stores it for
 * the data centre. The UUT description is filled from the task and from the configured UUT type,
 * default profile, accuracy list and calibration period. A set-point profile is then built, and
 * cycle by cycle up and down reading entries are added to the AsFound and AsLeft test data. The
 * task status, the global calibration mode and the profile's industry standard decide which test
 * data is filled and which is dropped. The remaining test data are calculated, the record is
 * saved, and its number is appended to the caller's string. Any exception ends the import of this
 * task with a message and a log entry.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Threading;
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
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Calibrator.ViewModels;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Data;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Comm.Common.Data;
using Selbera.Comm.Common.Data.DataEnumeration;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;
    public partial class HomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {

        #region 导入数据

        /// <summary>
        /// Builds one pressure-transmitter calibration record from a scanned calibrator task,
        /// computes its results and saves it to the data centre. On success the record number is
        /// appended to recordNos. On any failure the user is told which task failed, the exception
        /// is logged, and recordNos is left unchanged.
        /// </summary>
        public void ImportTransmitterData(ScanedTask scanedTask, Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Everything up to and including the save runs inside this block. An index error in
            // the reading loops, a null lookup or a missing interval value therefore skips the
            // save as well, and control goes straight to the handler at the end.
            try
            {
                //UUT
                calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo();
                // If no UUT type with this ID is loaded, this yields null. The next line then
                // throws, and the outer catch reports the task as failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_TRANSMITTER).FirstOrDefault();
                // The classification is always the pressure-instrument group, whatever the task
                // itself contains.
                calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                // The UUT name copies the name of the matched UUT type, not any value from the
                // task.
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name is used as the factory number. The failure message at the end also
                // shows this task name.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                // The default profile for the UUT type supplies the standard type, the norms and
                // the calibration items used below.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                //校准项
                CalibrationItemHelper.Init(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // The default calibration items are loaded into the profile before the record's
                // item configuration is taken from it.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);//读取默认校准项
                // This assignment is repeated after the business type is chosen further down, and
                // the record keeps that later assignment.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy = new PressureAccuracy();

                //精度等级
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.ToString();
                // This inner try only tests whether the imported accuracy is already known. An
                // exception from the save inside its handler is not caught here and reaches the
                // outer catch.
                try
                {
                    // First() throws when no configured accuracy lies within 0.00001 of the
                    // imported value. The catch treats this as an unknown accuracy: it adds the
                    // value to the custom list and saves that list, so later imports of the same
                    // value find it.
                    double accuracyFsPerect = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                   // The value added is the FSPercent already rounded to 7 places, which is the
                   // same value the tolerance lookup above compares against.
                   GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.FSPercent);
                   // The settings object is created for the CalSettings section, the same section
                   // name passed to SetValue below.
                   SystemSetDAO systemSets = new SystemSetDAO("", "CalSettings");
                   // The custom accuracy list is saved as a single colon-joined string under the
                   // TransmitterPressureGauge key.
                   systemSets.SetValue("", "CalSettings", "CustomAccuracyList",
                       "TransmitterPressureGauge",
                       GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                   // If saving throws, the whole task is reported as failed. The in-memory custom
                   // list already holds the new value at that point.
                   systemSets.Save();
                }

                //传感器类型
                switch (scanedTask.TaskData.PressureType)
                {
                    // Pressure types other than A, D and G leave the sensor type as it is.
                    case PressureType.A:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.D:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.G:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).SensorType = PressureSensorType.G;
                        break;
                    default:
                        break;
                }
                //系统编号
                SnHelper.SetRecordNo(calibrationRecord, GlobalParam.Instance.Prefix);
                //输出类型
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).TransmitterType =
                    calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
                //分度值
                switch (scanedTask.TaskData.Status)
                {
                    // Resolution is one unit at the place two digits above the task's bit count.
                    // With AsFoundCouloMBitNum = 5 it is 1/10^3 = 0.001, then rounded to 7 places.
                    // A bit count of 2 gives 1, and smaller counts give values above 1.
                    case TestDataType.AsFound:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45((1 / Math.Pow(10, scanedTask.TaskData.AsFoundCouloMBitNum - 2)), 7);
                        break;
                    // AsLeft and data-centre tasks take the AsLeft bit count in the same way. Any
                    // other status leaves Resolution as it was.
                    case TestDataType.AsLeft:
                    case TestDataType.AsFoundAsLeft://数据中心校准应该做和AsLeft相同处理
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45((1 / Math.Pow(10, scanedTask.TaskData.AsLeftCouloMBitNum - 2)), 7);
                        break;
                    default:
                        break;
                }
                // Only non-HART tasks get an electric output signal built from the input range
                // here. The EMF values further down are computed only for an electric signal.
                if (scanedTask.TaskData.IsHARTXmit == false)
                {

                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal = new Signal();
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type = SignalType.ElectricSignal;
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.LRV = (scanedTask.TaskData.InputingLow);
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.URV = (scanedTask.TaskData.InputingHigh);
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Unit = scanedTask.TaskData.InputingUnit;

                }
                else if (scanedTask.TaskData.IsHARTXmit)
                {
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).TransmitterType =
                    calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                    //HART过程变量类型
                    switch (scanedTask.TaskData.HARTXmitVType)
                    {
                        // For HART tasks the transmitter type has just been replaced by the
                        // sub-type with ID 10030020. AO keeps the resolution set by the status
                        // switch above; only Percent and PV replace it.
                        case HartProcessItem.AO:
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.AO;
                            break;
                        // Percent readings always get a resolution of 1/10^3 = 0.001, whatever the
                        // task's digit counts are.
                        case HartProcessItem.Percent:
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.Percent;
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45((1 / Math.Pow(10, 3)), 7);
                            break;
                        // PV readings use the standard bit count directly, without the minus two
                        // used in the status switch above. AsFoundStandardBit = 4 gives 1/10^4 =
                        // 0.0001.
                        case HartProcessItem.PV:
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.PV;
                            // This nested switch follows the outer status switch, so an
                            // AsFoundAsLeft task again takes the AsLeft digit count.
                            switch (scanedTask.TaskData.Status)
                            {
                                case TestDataType.AsFound:
                                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45((1 / Math.Pow(10, scanedTask.TaskData.AsFoundStandardBit)), 7);
                                    break;
                                case TestDataType.AsLeft:
                                case TestDataType.AsFoundAsLeft://数据中心校准应该做和AsLeft相同处理
                                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45((1 / Math.Pow(10, scanedTask.TaskData.AsLeftStandardBit)), 7);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        // LOOP, like AO, keeps the resolution chosen by the status switch.
                        case HartProcessItem.LOOP:
                            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = Cal2.DomainModel.HART.LOOP;
                            break;
                        // Any other HART process item leaves HARTProcessItem unchanged.
                        default:
                            break;
                    }
                }
                //传递数学模型
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).TransferFunction =
                    scanedTask.TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.LINEAR ?
                    Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.Square;
                //服务条件
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

                //计量器具类型，校准校验类型（按照不同的计量器具类型获取该计量器具对应的校准校验类型）
                var caltype = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                // Without a period entry, the existing interval value is kept. Value on line 191
                // throws InvalidOperationException if the interval is still empty, and the outer
                // catch then reports the import as failed.
                if (caltype != null)
                {
                    // caltype.Value becomes the interval length and caltype.DateType.ID selects
                    // its unit. A null DateType throws here, and the outer catch reports the task
                    // as failed.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = caltype.Value;
                    // The due date below reads CalIntervalValue together with
                    // CalIntervalDateTypeObject. The calibration date it also needs is never set
                    // in this method, so it comes from the record the caller passed in.
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = caltype.DateType.ID;
                }

                //计算有效期  
                calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
                // The due date is derived from the calibration date, the interval value and its
                // date type, so both interval fields must be set before this line.
                calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                //行业标准
                if ((calibrationRecord.UUTConfiguration.IndustryNorms != null) && (calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0))
                {
                    // The first industry norm becomes the record's norm code and name. All norms
                    // are copied into the serializable list.
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A fresh list replaces any norms already on the record, so norms never
                    // accumulate across repeated imports into the same record object. When the
                    // profile has no norms, this block is skipped and the record's norm fields
                    // keep their previous values.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    // Iteration follows the profile's order, so the first serialized entry is the
                    // same norm whose code and name were copied above.
                    foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm SIN = new SerializableIndustryNorm(industryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(SIN);
                    }
                }
                //系统模式
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // JJG records are verification business. Their calibration flag follows the
                    // global mode. Every other standard is always treated as calibration.
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // For JJG the flag mirrors IsCalibrationMode exactly: true gives true and
                    // false gives false.
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;//校准模式
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;//检验模式
                    }
                }
                else
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                    calibrationRecord.JJGCalibrationMode = true;
                }

                //校准项
                CalibrationItemHelper.Init(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });
                // The items are initialised and loaded a second time, after the business type and
                // mode are set. The record's item configuration is then taken from this second
                // load.
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);//读取默认校准项
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // One profile describes the set points for both test data created below. It is
                // built from the task's range, tapping flag, points and cycle count.
                var pressurePro = new PressureCalibrationProfile();
                // The profile takes the UUT's range, which was built from the task's OutputingLow,
                // OutputingHigh and OutputingUnit.
                pressurePro.Range = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Range;
                pressurePro.IsTapping = scanedTask.TaskData.IsTapped;
                // Symmetric is only the starting division method. The reading loops below set
                // DivisionMethod again on each test data's Profile in every cycle.
                pressurePro.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // The set-point count is taken from the non-negative points and the negative count
                // from the points below zero. Zero counts as a positive point.
                pressurePro.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                // For example, points [-20, 0, 50, 100] give SetPointNumber 3 and
                // NegativeSetPointNumber 1.
                pressurePro.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                // Points starts empty and is filled in task order by the loop below. An empty
                // CalibrationPointValue leaves it empty and both counts at zero.
                pressurePro.Points = new ObservableCollection<CalibrationPointInfo>();
                #region 设置校准点
                for (int j = 0; j < scanedTask.TaskData.CalibrationPointValue.Count; j++)
                {
                    // Set points are rounded to 7 decimal places and numbered from 1 in the order
                    // the task lists them.
                    CalibrationPointInfo tempcp = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[j], 7));
                    tempcp.SequenceNumber = j + 1;
                    // The reading loops further down take their set points from
                    // CalibrationPointValue again, not from these profile points. Both use the
                    // same 7-place rounding.
                    pressurePro.Points.Add(tempcp);
                }
                #endregion
                // The cycle count comes from the data set that matches the task status. A
                // data-centre task is handled the same way as AsLeft.
                switch (scanedTask.TaskData.Status)
                {
                    // Cycles keeps the profile's default for any status other than those listed.
                    case TestDataType.AsFound:
                        pressurePro.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.AsLeft:
                    case TestDataType.AsFoundAsLeft://数据中心校准应该做和AsLeft相同处理
                        pressurePro.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                    default:
                        break;
                }
                // Both test data are built from the same UUT info, the same profile and the
                // digital pressure gauge accuracy from global settings.
                calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo, pressurePro, GlobalParam.Instance.DigitalPressureGauge.Accuracy) { };
                // AsLeftData is built even for an AsFound task. The status switch at the end
                // decides which of the two test data survives.
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo, pressurePro, GlobalParam.Instance.DigitalPressureGauge.Accuracy) { };
                // These two lists hold only one cycle's entries. Each cycle replaces them with new
                // empty collections before filling them.
                ObservableCollection<PressureTransmitterSetPointData> sourcePressureUpData = new ObservableCollection<PressureTransmitterSetPointData>();
                ObservableCollection<PressureTransmitterSetPointData> sourcePressureDownData = new ObservableCollection<PressureTransmitterSetPointData>();
                #region 控制校准数据是否为空
                //是否是校准模式
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 || scanedTask.TaskData.Status == TestDataType.AsFound)
                {
                    //AsFoundData
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    // Both the UUT digits and the reference digits use the same standard bit count
                    // from the task.
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    // AsFoundData is filled when the global mode is calibration, the standard is
                    // ISO17025, or the task is an AsFound task. A JJG AsLeft task in verification
                    // mode fails all three tests and goes to the else branch.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        sourcePressureUpData = new ObservableCollection<PressureTransmitterSetPointData>();
                        sourcePressureDownData = new ObservableCollection<PressureTransmitterSetPointData>();
                        // The readings are taken to be stored cycle after cycle, with the same
                        // number of points in each cycle. For example, 15 readings over 3 cycles
                        // gives 5 points per cycle, so cycle i uses indices i*5 to i*5+4. Integer
                        // division drops any leftover readings. When the cycle count is zero this
                        // loop does not run, so this division is never reached.
                        int PressurePointCount = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // j runs over the global reading index of cycle i, so it indexes
                        // AsFoundCalibrationDataList directly. Integer division keeps cycles times
                        // points at or below the list count, so j never passes the end of the
                        // list.
                        for (int j = i * PressurePointCount; j < i * PressurePointCount + PressurePointCount; j++)
                        {
                            // A new point info is made for each reading, and the up and down
                            // entries for that reading share it. CalibrationPointValue must hold
                            // at least PressurePointCount values; a shorter list throws an index
                            // error, and the outer catch reports the task as failed.
                            CalibrationPointInfo calibrationpointInfo = new CalibrationPointInfo();
                            // This number keeps counting across cycles. With 5 points, cycle 2
                            // numbers its points 6 to 10, while the set-point entries below
                            // restart at 1 in each cycle.
                            calibrationpointInfo.SequenceNumber = j + 1;
                            // The unit is the task's output unit, the same unit used for the UUT
                            // range.
                            calibrationpointInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point repeats for each cycle, so j modulo the points per
                            // cycle gives back the index within the cycle.
                            calibrationpointInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % PressurePointCount];
                            // Rounding to 7 places matches the profile points built earlier, so a
                            // reading's set point equals the corresponding profile point value.
                            calibrationpointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationpointInfo.SetPoint, 7);
                            // In custom and quick modes the up and down entries are parsed from
                            // separate Up and Down fields of the same reading.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.CUSTOM || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.QUICK)//控制方法为定制或快速
                            {
                                // Both entries are tied to AsFoundData and to the same point info.
                                // CalibrationPoint is also set explicitly further down.
                                PressureTransmitterSetPointData pressureTransmitterSetPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                PressureTransmitterSetPointData pressureTransmitterSetPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                pressureTransmitterSetPointDataUp.SequenceNumber = j % PressurePointCount + 1;
                                // The up entry of point k is numbered k+1 and the down entry 2N-k.
                                // With N = 5, the up entries are 1 to 5 and the down entries run
                                // from 10 (k = 0) down to 6 (k = 4). Once the down list is
                                // appended in reverse, the numbers run 1 to 10 in order.
                                pressureTransmitterSetPointDataDown.SequenceNumber = 2 * PressurePointCount - j % PressurePointCount;
                                // CycleIndex is 1-based, so cycle i = 0 is stored as 1.
                                pressureTransmitterSetPointDataUp.CycleIndex = i + 1;
                                pressureTransmitterSetPointDataDown.CycleIndex = i + 1;
                                // DataDigits uses the AsFound standard bit count. The same count
                                // was set as the test data's UUT and reference digits before the
                                // loop.
                                pressureTransmitterSetPointDataUp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                pressureTransmitterSetPointDataDown.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                pressureTransmitterSetPointDataUp.CalibrationPoint = calibrationpointInfo;
                                pressureTransmitterSetPointDataDown.CalibrationPoint = calibrationpointInfo;
                                // A reading that cannot be parsed is stored as NaN, not zero, so
                                // it stays distinguishable from a real zero reading.
                                double result = Double.NaN;
                                // TryParse sets result to 0 when it fails, so the else branch is
                                // what stores NaN, not the starting value of result. Parsing
                                // follows the current culture's number format.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out result)) pressureTransmitterSetPointDataUp.RefValue = result; else pressureTransmitterSetPointDataUp.RefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out result)) pressureTransmitterSetPointDataDown.RefValue = result; else pressureTransmitterSetPointDataDown.RefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out result)) pressureTransmitterSetPointDataUp.UUTValue = result; else pressureTransmitterSetPointDataUp.UUTValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out result)) pressureTransmitterSetPointDataDown.UUTValue = result; else pressureTransmitterSetPointDataDown.UUTValue = Double.NaN;
                                // The reference EMF is derived from the reference pressure and
                                // rounded to the reference decimal digits. A NaN reference passes
                                // through PressureToEMF unchanged in type.
                                if ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    // The reference EMF is computed with the UUT info's
                                    // PressureToEMF. For a non-HART task, its output signal
                                    // carries the task's Inputing range.
                                    pressureTransmitterSetPointDataUp.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataUp.RefValue);
                                    // The string form is rounded to the entry's test data
                                    // ReferenceDecimalDigits, which were set from
                                    // AsFoundStandardBit before this loop.
                                    pressureTransmitterSetPointDataUp.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointDataUp.RefEMF, pressureTransmitterSetPointDataUp.TestData.ReferenceDecimalDigits);
                                    pressureTransmitterSetPointDataDown.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataDown.RefValue);
                                    pressureTransmitterSetPointDataDown.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointDataDown.RefEMF, pressureTransmitterSetPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                // Entries are added in point order, so index k in both lists is
                                // point k of this cycle.
                                sourcePressureUpData.Add(pressureTransmitterSetPointDataUp);
                                sourcePressureDownData.Add(pressureTransmitterSetPointDataDown);
                            }//控制模式 控制方法为定制
                            else//控制模式 控制方法不为定制和快速
                            {
                                // In the remaining modes two entries are still built for each
                                // point, so the down list has the same length as the up list.
                                PressureTransmitterSetPointData pressureTransmitterSetPointData = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                PressureTransmitterSetPointData pressureTransmitterSetPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                pressureTransmitterSetPointData.SequenceNumber = j % PressurePointCount + 1;
                                // The numbering matches the custom branch. With 5 points the
                                // copied down entries get 10 down to 6.
                                pressureTransmitterSetPointData1.SequenceNumber = 2 * PressurePointCount - j % PressurePointCount;
                                pressureTransmitterSetPointData.CycleIndex = i + 1;
                                pressureTransmitterSetPointData1.CycleIndex = i + 1;
                                pressureTransmitterSetPointData.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                pressureTransmitterSetPointData1.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                pressureTransmitterSetPointData.CalibrationPoint = calibrationpointInfo;
                                pressureTransmitterSetPointData1.CalibrationPoint = calibrationpointInfo;
                                // Here result starts at 0, while the custom branch starts it at
                                // NaN. After TryParse this makes no difference, because a failed
                                // parse stores NaN explicitly.
                                double result = 0;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out result)) pressureTransmitterSetPointData.RefValue = result; else pressureTransmitterSetPointData.RefValue = Double.NaN;
                                // Outside custom and quick modes the calibrator gives only up
                                // readings. The down entry therefore copies the up reference and
                                // reading, so a symmetric record under JJG holds the same value in
                                // both directions.
                                pressureTransmitterSetPointData1.RefValue = pressureTransmitterSetPointData.RefValue;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out result)) pressureTransmitterSetPointData.UUTValue = result; else pressureTransmitterSetPointData.UUTValue = Double.NaN;
                                // The reading is copied after the reference, so a NaN from a
                                // failed parse is copied to the down entry as well.
                                pressureTransmitterSetPointData1.UUTValue = pressureTransmitterSetPointData.UUTValue;
                                // The down entry's EMF is computed from its copied reference, so
                                // both directions hold equal EMF values in this branch.
                                if ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    pressureTransmitterSetPointData.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointData.RefValue);
                                    pressureTransmitterSetPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointData.RefEMF, pressureTransmitterSetPointData.TestData.ReferenceDecimalDigits);
                                    pressureTransmitterSetPointData1.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointData1.RefValue);
                                    pressureTransmitterSetPointData1.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointData1.RefEMF, pressureTransmitterSetPointData1.TestData.ReferenceDecimalDigits);
                                }
                                sourcePressureUpData.Add(pressureTransmitterSetPointData);
                                sourcePressureDownData.Add(pressureTransmitterSetPointData1);
                            }
                        }
                        // Each cycle first marks the profile as one-way. It is switched to
                        // symmetric only when down readings are also appended, so the division
                        // method always matches the data actually added.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;//单向加压
                        // The up entries of this cycle are appended to SourcePressureData in point
                        // order. Entries from earlier cycles stay in front of them.
                        for (int j = 0; j < sourcePressureUpData.Count; j++)//向上校准点数据
                        {
                            (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(sourcePressureUpData[j]);
                        }
                        // Down readings are kept only under the JJG standard or the custom process
                        // mode. In quick mode under other standards only the up readings are
                        // stored, even though down values were parsed.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.CUSTOM)//控制模式 定制 
                        {
                            // The test does not depend on the cycle, so every cycle sets the same
                            // method. With 3 points and 2 cycles under JJG, SourcePressureData
                            // ends as up 1, 2, 3 and down 4, 5, 6, then repeats for the second
                            // cycle.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;//双向校准点

                            // The down list is appended in reverse, so the down readings follow
                            // the up readings from the highest set point back to the lowest. This
                            // keeps the sequence numbers ascending.
                            for (int j = sourcePressureDownData.Count - 1; j > -1; j--)//向下校准点数据
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(sourcePressureDownData[j]);
                            }
                        }//检验方式 定制    
                    }
                }//是否是校准模式
                else
                {
                    // In verification mode an AsLeft or data-centre task has its AsLeft readings
                    // imported into AsFoundData. This uses the AsLeft digits, cycles and process
                    // mode. The switch further down then keeps only AsFoundData.
                    if (scanedTask.TaskData.Status == TestDataType.AsLeft || scanedTask.TaskData.Status == TestDataType.AsFoundAsLeft)//检验方式则把AsLeft数据导入到AsFound
                    {
                        //AsFoundData
                        calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                        // The loop runs AsLeftCycles times. With zero cycles no readings are
                        // imported, and AsFoundData has no source pressure data.
                        for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                        {
                            sourcePressureUpData = new ObservableCollection<PressureTransmitterSetPointData>();
                            sourcePressureDownData = new ObservableCollection<PressureTransmitterSetPointData>();
                            // Points per cycle come from the AsLeft reading count. For example, 12
                            // AsLeft readings over 2 cycles give 6 points per cycle.
                            int PressurePointCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                            for (int j = i * PressurePointCount; j < i * PressurePointCount + PressurePointCount; j++)
                            {
                                CalibrationPointInfo calibrationpointInfo = new CalibrationPointInfo();
                                calibrationpointInfo.SequenceNumber = j + 1;
                                calibrationpointInfo.Unit = scanedTask.TaskData.OutputingUnit;
                                // The set points come from the same CalibrationPointValue list as
                                // the AsFound readings, so both data sets share one point list.
                                calibrationpointInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % PressurePointCount];
                                calibrationpointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationpointInfo.SetPoint, 7);
                                // The process-mode test uses AsLeftProcessMode, even though the
                                // entries go into AsFoundData.
                                if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.CUSTOM || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.QUICK)//控制方法为定制或快速
                                {
                                    // These entries are owned by AsFoundData, so their EMF strings
                                    // use the AsLeft digit count stored on AsFoundData just above.
                                    PressureTransmitterSetPointData pressureTransmitterSetPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                    PressureTransmitterSetPointData pressureTransmitterSetPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                    pressureTransmitterSetPointDataUp.SequenceNumber = j % PressurePointCount + 1;
                                    pressureTransmitterSetPointDataDown.SequenceNumber = 2 * PressurePointCount - j % PressurePointCount;
                                    pressureTransmitterSetPointDataUp.CycleIndex = i + 1;
                                    pressureTransmitterSetPointDataDown.CycleIndex = i + 1;
                                    pressureTransmitterSetPointDataUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                    pressureTransmitterSetPointDataDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                    pressureTransmitterSetPointDataUp.CalibrationPoint = calibrationpointInfo;
                                    pressureTransmitterSetPointDataDown.CalibrationPoint = calibrationpointInfo;
                                    double result = Double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result)) pressureTransmitterSetPointDataUp.RefValue = result; else pressureTransmitterSetPointDataUp.RefValue = Double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out result)) pressureTransmitterSetPointDataDown.RefValue = result; else pressureTransmitterSetPointDataDown.RefValue = Double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result)) pressureTransmitterSetPointDataUp.UUTValue = result; else pressureTransmitterSetPointDataUp.UUTValue = Double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out result)) pressureTransmitterSetPointDataDown.UUTValue = result; else pressureTransmitterSetPointDataDown.UUTValue = Double.NaN;
                                    if ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        pressureTransmitterSetPointDataUp.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataUp.RefValue);
                                        pressureTransmitterSetPointDataUp.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointDataUp.RefEMF, pressureTransmitterSetPointDataUp.TestData.ReferenceDecimalDigits);
                                        pressureTransmitterSetPointDataDown.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataDown.RefValue);
                                        pressureTransmitterSetPointDataDown.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointDataDown.RefEMF, pressureTransmitterSetPointDataDown.TestData.ReferenceDecimalDigits);
                                    }
                                    sourcePressureUpData.Add(pressureTransmitterSetPointDataUp);
                                    sourcePressureDownData.Add(pressureTransmitterSetPointDataDown);
                                }//控制模式 控制方法为定制
                                else//控制模式 控制方法不为定制和快速
                                {
                                    PressureTransmitterSetPointData pressureTransmitterSetPointData = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                    PressureTransmitterSetPointData pressureTransmitterSetPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, calibrationpointInfo);
                                    pressureTransmitterSetPointData.SequenceNumber = j % PressurePointCount + 1;
                                    pressureTransmitterSetPointData1.SequenceNumber = 2 * PressurePointCount - j % PressurePointCount;
                                    pressureTransmitterSetPointData.CycleIndex = i + 1;
                                    pressureTransmitterSetPointData1.CycleIndex = i + 1;
                                    pressureTransmitterSetPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                    pressureTransmitterSetPointData1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                    pressureTransmitterSetPointData.CalibrationPoint = calibrationpointInfo;
                                    pressureTransmitterSetPointData1.CalibrationPoint = calibrationpointInfo;
                                    // This branch starts result at NaN, unlike the matching
                                    // AsFound branch. The outcome is the same, because TryParse
                                    // overwrites it.
                                    double result = Double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result)) pressureTransmitterSetPointData.RefValue = result; else pressureTransmitterSetPointData.RefValue = Double.NaN;
                                    pressureTransmitterSetPointData1.RefValue = pressureTransmitterSetPointData.RefValue;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result)) pressureTransmitterSetPointData.UUTValue = result; else pressureTransmitterSetPointData.UUTValue = Double.NaN;
                                    pressureTransmitterSetPointData1.UUTValue = pressureTransmitterSetPointData.UUTValue;
                                    if ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        pressureTransmitterSetPointData.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointData.RefValue);
                                        pressureTransmitterSetPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointData.RefEMF, pressureTransmitterSetPointData.TestData.ReferenceDecimalDigits);
                                        pressureTransmitterSetPointData1.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointData1.RefValue);
                                        pressureTransmitterSetPointData1.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointData1.RefEMF, pressureTransmitterSetPointData1.TestData.ReferenceDecimalDigits);
                                    }
                                    sourcePressureUpData.Add(pressureTransmitterSetPointData);
                                    sourcePressureDownData.Add(pressureTransmitterSetPointData1);
                                }
                            }
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;//单向加压
                            for (int j = 0; j < sourcePressureUpData.Count; j++)//向上校准点数据
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(sourcePressureUpData[j]);
                            }
                            // The keep-down test checks AsLeftProcessMode, which matches the
                            // readings imported into AsFoundData.
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.CUSTOM)//控制模式 定制 
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;//双向校准点

                                for (int j = sourcePressureDownData.Count - 1; j > -1; j--)//向下校准点数据
                                {
                                    (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(sourcePressureDownData[j]);
                                }
                            }//检验方式 定制    
                        }
                    }
                }//是否为检验模式导入AsLeft数据到AsFound
                //AsLeftData
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    //AsLeftData
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // AsLeftData is filled only in calibration mode or under ISO17025. Unlike the
                    // AsFound condition, the task status plays no part: an AsFound task in
                    // calibration mode still parses its AsLeft readings here, and the status
                    // switch then discards them.
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    // With zero AsLeftCycles the loop body never runs and AsLeftData gets no
                    // source pressure data. It is still calculated later if the status switch
                    // keeps it.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        sourcePressureUpData = new ObservableCollection<PressureTransmitterSetPointData>();
                        sourcePressureDownData = new ObservableCollection<PressureTransmitterSetPointData>();
                        // Readings left over after integer division are never read. For example,
                        // 11 readings over 2 cycles give 5 points per cycle, and the eleventh
                        // reading is skipped.
                        int PressurePointCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * PressurePointCount; j < i * PressurePointCount + PressurePointCount; j++)
                        {
                            CalibrationPointInfo calibrationpointInfo = new CalibrationPointInfo();
                            calibrationpointInfo.SequenceNumber = j + 1;
                            calibrationpointInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            // With 5 points per cycle, j = 7 in cycle 2 maps back to set point
                            // index 7 % 5 = 2.
                            calibrationpointInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % PressurePointCount];
                            calibrationpointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationpointInfo.SetPoint, 7);
                            // Custom and quick AsLeft modes parse separate up and down values.
                            // Other modes copy the up values into the down entry.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.CUSTOM || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.QUICK)//控制方法为定制或快速
                            {
                                // These entries are owned by AsLeftData, so the EMF rounding below
                                // uses the AsLeft reference digits.
                                PressureTransmitterSetPointData pressureTransmitterSetPointDataUp = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, calibrationpointInfo);
                                PressureTransmitterSetPointData pressureTransmitterSetPointDataDown = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, calibrationpointInfo);
                                pressureTransmitterSetPointDataUp.SequenceNumber = j % PressurePointCount + 1;
                                pressureTransmitterSetPointDataDown.SequenceNumber = 2 * PressurePointCount - j % PressurePointCount;
                                pressureTransmitterSetPointDataUp.CycleIndex = i + 1;
                                pressureTransmitterSetPointDataDown.CycleIndex = i + 1;
                                pressureTransmitterSetPointDataUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                pressureTransmitterSetPointDataDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                pressureTransmitterSetPointDataUp.CalibrationPoint = calibrationpointInfo;
                                pressureTransmitterSetPointDataDown.CalibrationPoint = calibrationpointInfo;
                                double result = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result)) pressureTransmitterSetPointDataUp.RefValue = result; else pressureTransmitterSetPointDataUp.RefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out result)) pressureTransmitterSetPointDataDown.RefValue = result; else pressureTransmitterSetPointDataDown.RefValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result)) pressureTransmitterSetPointDataUp.UUTValue = result; else pressureTransmitterSetPointDataUp.UUTValue = Double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out result)) pressureTransmitterSetPointDataDown.UUTValue = result; else pressureTransmitterSetPointDataDown.UUTValue = Double.NaN;
                                // The electric-signal test reads OutputSignal, which for a
                                // non-HART task was set from the task's Inputing range.
                                if ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    pressureTransmitterSetPointDataUp.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataUp.RefValue);
                                    pressureTransmitterSetPointDataUp.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointDataUp.RefEMF, pressureTransmitterSetPointDataUp.TestData.ReferenceDecimalDigits);
                                    pressureTransmitterSetPointDataDown.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointDataDown.RefValue);
                                    pressureTransmitterSetPointDataDown.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointDataDown.RefEMF, pressureTransmitterSetPointDataDown.TestData.ReferenceDecimalDigits);
                                }
                                sourcePressureUpData.Add(pressureTransmitterSetPointDataUp);
                                sourcePressureDownData.Add(pressureTransmitterSetPointDataDown);
                            }//控制模式 控制方法为定制
                            else//控制模式 控制方法不为定制和快速
                            {
                                // The entries for the other modes are built as in the AsFound
                                // branch but tied to AsLeftData.
                                PressureTransmitterSetPointData pressureTransmitterSetPointData = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, calibrationpointInfo);
                                PressureTransmitterSetPointData pressureTransmitterSetPointData1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, calibrationpointInfo);
                                pressureTransmitterSetPointData.SequenceNumber = j % PressurePointCount + 1;
                                pressureTransmitterSetPointData1.SequenceNumber = 2 * PressurePointCount - j % PressurePointCount;
                                pressureTransmitterSetPointData.CycleIndex = i + 1;
                                pressureTransmitterSetPointData1.CycleIndex = i + 1;
                                pressureTransmitterSetPointData.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                pressureTransmitterSetPointData1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                double result = 0;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result)) pressureTransmitterSetPointData.RefValue = result; else pressureTransmitterSetPointData.RefValue = Double.NaN;
                                pressureTransmitterSetPointData1.RefValue = pressureTransmitterSetPointData.RefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result)) pressureTransmitterSetPointData.UUTValue = result; else pressureTransmitterSetPointData.UUTValue = Double.NaN;
                                pressureTransmitterSetPointData1.UUTValue = pressureTransmitterSetPointData.UUTValue;
                                if ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    pressureTransmitterSetPointData.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointData.RefValue);
                                    pressureTransmitterSetPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointData.RefEMF, pressureTransmitterSetPointData.TestData.ReferenceDecimalDigits);
                                    pressureTransmitterSetPointData1.RefEMF = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).PressureToEMF(pressureTransmitterSetPointData1.RefValue);
                                    pressureTransmitterSetPointData1.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(pressureTransmitterSetPointData1.RefEMF, pressureTransmitterSetPointData1.TestData.ReferenceDecimalDigits);
                                }
                                sourcePressureUpData.Add(pressureTransmitterSetPointData);
                                sourcePressureDownData.Add(pressureTransmitterSetPointData1);
                            }
                        }
                        // The profile is reset to one-way before the up entries are added. The
                        // symmetric switch below depends on the standard and on the AsLeft process
                        // mode.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;//单向加压
                        for (int j = 0; j < sourcePressureUpData.Count; j++)//向上校准点数据
                        {
                            (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(sourcePressureUpData[j]);
                        }
                        // Quick mode outside JJG keeps only the up AsLeft entries, so the down
                        // values parsed above are dropped.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.CUSTOM)//控制模式 定制 
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;//双向校准点

                            // Appending in reverse puts the down entries after the up ones, from
                            // the highest point to the lowest, as in the AsFound layout.
                            for (int j = sourcePressureDownData.Count - 1; j > -1; j--)//向下校准点数据
                            {
                                (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(sourcePressureDownData[j]);
                            }
                        }//检验方式 定制    
                    }
                }
                #endregion
                // The record that does not match the task status is dropped. An AsFound task keeps
                // only AsFoundData. An AsLeft task under JJG verification keeps only AsFoundData,
                // which holds the imported AsLeft readings; otherwise it keeps only AsLeftData. A
                // data-centre task keeps both, except under JJG verification.
                switch (scanedTask.TaskData.Status)
                {
                    // An AsFound task never keeps AsLeftData, even when calibration mode filled it
                    // above.
                    case TestDataType.AsFound://as found
                        //清空AsLeftData
                        calibrationRecord.AsLeftData = null;
                        break;
                    // In JJG verification, AsLeftData was never filled, because its block needs
                    // calibration mode or ISO17025. Dropping it therefore loses no readings.
                    case TestDataType.AsLeft://as left
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // Outside JJG verification a data-centre task keeps both test data, and both
                    // are calculated below.
                    case TestDataType.AsFoundAsLeft://数据中心校准应该做和AsLeft相同处理
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    // Any other status keeps both test data as they were built.
                    default:
                        break;
                }
                // A failure in the calculation is only logged. The record is still saved and its
                // number is still reported.
                try
                {
                    // UUTInfo is assigned right before Calculate, so the test data carries the
                    // fully populated UUT description into the calculation.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        // CalibrationResult takes the AsFound TestResult first. It stays that way
                        // when AsLeftData has been dropped.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // When both records remain, the AsLeft result overwrites the AsFound result as
                    // the record's overall calibration result.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        // Both calculations share this try block. If the AsFound Calculate throws,
                        // the AsLeft data is not calculated at all.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Only the calculation exception is logged here. CalibrationResult keeps
                    // whatever value it had before the failing step.
                    Cal2Logger.Instance.Exception(ex);
                }

                // The save runs even after a failed calculation. If the save itself throws, the
                // outer catch reports the task and recordNos is not extended.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // Record numbers are collected as "[number]" followed by two spaces, for display
                // after all tasks have been imported.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message names the failing task, so the remaining tasks in a batch can still
                // be imported.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // Nothing is rethrown, so the method returns normally to its caller after any
                // failure.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
