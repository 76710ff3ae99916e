/*
 * Fills a calibration record for a pressure transmitter from imported task data when no
 * standard-meter data is present. It works on the passed record in place and returns it. The
 * record gets new device info, a default profile and its item settings, accuracy, and a record
 * number. Output or HART settings, interval, norms and business type follow, then set points and
 * two test-data blocks. Later steps read what earlier ones wrote: UUTType, UUTConfiguration,
 * CalibrationDate and the interval all feed later calls. A new accuracy value is also saved to the
 * shared global settings.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Wpf.Business.Helper;
using TransferFunction = Cal2.DomainModel.TransferFunction;

#endregion

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant {
    /// <summary>
    /// 此类用于表述生成HPC的交互数据逻辑
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel {
        //  变送器无表信息采用此方法。
        private CalibrationRecord CommonTransmitterRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureTransmitter taskCommonInfo, DITestResultInfo TestInfo) {
            #region 1:本机信息

            // Any existing UUTInfo is replaced by a new PressureTransmitterInfo. The `as
            // PressureTransmitterInfo` conversions below therefore all yield this same instance.
            calibrationRecord.UUTInfo = new PressureTransmitterInfo();
            // FirstOrDefault leaves UUTType null when no entry has the transmitter ID. Step 2
            // passes this value to the profile lookup, and step 8 reads its SubUUTTypeList, so
            // both depend on a match here.
            calibrationRecord.UUTInfo.UUTType =
                uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_TRANSMITTER).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;

            // Lower and upper range values come from the input side of the task. Together with the
            // input unit name they form the pressure range that the calibration profile reuses in
            // step 11.
            var lowerRange = floatToDouble(taskCommonInfo.InputInfo.LRV);
            var upperRange = floatToDouble(taskCommonInfo.InputInfo.URV);

            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Range =
                new PressureRange(lowerRange, upperRange, taskCommonInfo.InputInfo.Unit.Name);

            // Only Absolute, Differential and Gauge are mapped, to A, D and G. Any other pressure
            // type leaves SensorType at whatever the new info object starts with.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType =
                        PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType =
                       PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType =
                       PressureSensorType.G;
                    break;
            }
            #endregion

            #region 2:基于本机信息获得默认大类规程信息
            // The default profile is chosen by the UUTType resolved above. Its StandardType later
            // decides the accuracy type and the business type.
            calibrationRecord.UUTConfiguration =
                 UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            #endregion

            #region 3:更新规程配置中的检 定 校 准 配置信息

            // Init and LoadCalibrationItemsSetting each receive a new one-element collection
            // wrapping the same configuration. The record's CalibrationItemConfig then points at
            // that configuration's CalibrationItemList. Step 10 repeats this sequence once UUTInfo
            // is complete.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });

            GlobalParamDAO.LoadCalibrationItemsSetting(
                new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);

            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            #endregion

            #region 4:获得默认大类规程中的精度信息
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
            // JJG profiles express accuracy as a verification level, and every other standard as
            // full span. FSPercent is rounded to 7 decimals and must be set before AccuracyStr,
            // which is built from Accuracy.ToString().
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type =
                    AccuracyType.VerificationLevel;
            else
                ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type =
                    AccuracyType.FullSpan;
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent =
                DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr =
                ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();

           
            //try to find same aacuracy percent 
            try
            {
                // First throws when no AccuracyList entry lies within 0.00001 of FSPercent, and
                // control then passes to the catch. For example, 0.075 against a list holding
                // 0.075 matches and nothing is written. The catch is bare, so any exception raised
                // during the lookup also leads to the add-and-save path.
                var found = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();  
            }
            catch
            {
                //if not exist.add it and save it to database
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add(((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);

                // The value joins CustomAccuracyList, not AccuracyList, which is the only list the
                // lookup above searches. The whole custom list is saved as one string with ":"
                // between values.
                SystemSetDAO sys = new SystemSetDAO("", "CalSettings");

                sys.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray<double>(), ":"));
                sys.Save();
            }

            #endregion

            #region 6:通过规程获得下一个默认P06编号
            // When SetRecordNo leaves RecordNo null or empty, the number falls back to the prefix
            // followed by the device name. A device named "PT1" would get P06Prefix + "PT1".
            SnHelper.SetRecordNo(calibrationRecord, P06Prefix);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo)) calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            #endregion

            #region 8:本机信息
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution =
                 DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);
            #endregion
            // min and max are used only in the default branch, which builds the output signal.
            double min, max;
            switch (taskCommonInfo.TransmitterType)
            {
                // Pressure transmitters get a HART process item instead of an OutputSignal. Their
                // OutputSignal is not set in this method.
                case TransmitterTypes.PressureTransmitter:
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                    switch (taskCommonInfo.TransmitterProcessType)
                    {
                        case TransmitterProcessTypes.AO:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.AO;
                            break;
                        // Percent output overrides the input resolution with 1 / 10^3 = 0.001.
                        case TransmitterProcessTypes.Percent:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.Percent;
                            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution =
                                 DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, 3), 7);
                            break;
                        case TransmitterProcessTypes.PV:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.PV;
                            // Both result types assign the same rounded input resolution already
                            // set at step 8. A result type other than these two leaves it
                            // unchanged as well.
                            switch (TestInfo.ResultType)
                            {
                                case TaskResultTypes.Percentage:
                                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution =
        DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);
                                    break;
                                case TaskResultTypes.Pressure:
                                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution =
                                        DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);
                                    break;
                            }
                            break;
                        case TransmitterProcessTypes.LOOP:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP;
                            break;
                    }
                    break;
                // Every transmitter type other than PressureTransmitter gets an electric output
                // signal. Its LRV, URV and unit come from the task's output side.
                default:
                     min = floatToDouble(taskCommonInfo.OutputInfo.LRV);
                     max = floatToDouble(taskCommonInfo.OutputInfo.URV);
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal =
                        new Signal();
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type =
                      SignalType.ElectricSignal;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV =
                        min;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV =
                        max;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = taskCommonInfo.OutputInfo.Unit.Name;
                    break;
            }


            #region 9：根据检定校准任务填充 的信息:
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = (taskCommonInfo.XferFunType == XferFunTypes.Linear) ? TransferFunction.Linear : TransferFunction.SquareRoot;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // When no period definition matches, the interval fields keep whatever value they had.
            // The due-date step later is skipped if CalIntervalValue is still null.
            CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calibratingPeriodDefinition != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue =
                     calibratingPeriodDefinition.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType =
                    calibratingPeriodDefinition.DateType.ID;
            }
            // The list of interval types is assigned whether or not a period definition was found.
            calibrationRecord.CalibrationInfo.CalIntervalTypes =
                CalibrationIntervalDateType.GetData();

            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;
            // When the profile has norms, the first one supplies the record's norm code and name.
            // Every norm is wrapped in a SerializableIndustryNorm and added to a fresh list. With
            // null or no norms, all three fields keep their prior values.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
    calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode =
                    calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName =
                    calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList =
                    new ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var serializableIndustryNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(
                        serializableIndustryNorm);
                }
            }

            // A JJG profile makes the record a verification, and JJGCalibrationMode follows the
            // global IsCalibrationMode flag. Any other standard makes it a calibration with
            // JJGCalibrationMode always true.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType =
                    BusinessType.Verification;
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
                calibrationRecord.CalibrationInfo.BusinessType =
                   BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }

            #endregion

            #region 10:更新规程配置中的检 定 校 准 配置信息

            // This reloads the item settings now that UUTInfo is fully populated.
            // CalibrationItemConfig is then pointed at the refreshed CalibrationItemList.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });

            GlobalParamDAO.LoadCalibrationItemsSetting(
      new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig =
                           (calibrationRecord.UUTConfiguration.CalibrationItemList);
            #endregion

            #region 11:原测试数据 和 新 数据
            PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
            // The profile takes its range from the UUTInfo range built in step 1.
            calibrationProfile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;

            // Each task calibration point becomes one profile point numbered from 1. For example,
            // points {0, 50, 100} give SetPointNumber 3 with sequence numbers 1, 2 and 3. An empty
            // array yields a profile with no points.
            calibrationProfile.SetPointNumber = TestInfo.CalPoints.Length;
            calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int pointIndex = 0;
    pointIndex < TestInfo.CalPoints.Length;
    pointIndex++)
            {
                var p = floatToDouble(TestInfo.CalPoints[pointIndex]);
                var Point = new CalibrationPointInfo(p);
                Point.SequenceNumber = pointIndex + 1;
                calibrationProfile.Points.Add(Point);
            }

            // Cycles takes the task's repeat count.
            calibrationProfile.Cycles = TestInfo.Repeats;
            #region 检定校准时间
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            // CalibrationDate is set from the task's execution time before the due date is
            // computed, because the due date is derived from it. If CalIntervalValue has no value,
            // DueDate is left untouched.
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate =
                            CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                            calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            #endregion
            #region 检定校准条件
            // Temperature and humidity are stored as text. The temperature unit is the display
            // unit of the default ambient temperature, not a unit from the task.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit =
                    CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            #endregion
            #region 检定校准数据
            // As-found and as-left data are two separate objects built from the same UUTInfo and
            // profile. The standard's accuracy comes from the global digital pressure gauge
            // setting, not from the transmitter accuracy computed above.
            calibrationRecord.AsFoundData = new PressureTransmitter_TestData((calibrationRecord.UUTInfo as PressureTransmitterInfo), calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            calibrationRecord.AsLeftData = new PressureTransmitter_TestData((calibrationRecord.UUTInfo as PressureTransmitterInfo), calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy); ;
            #endregion
            #endregion

            // The same instance that was passed in is returned after being modified.
            return calibrationRecord;
        }
    }
}
