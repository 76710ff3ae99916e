/*
 * Builds a digital pressure gauge calibration record from an imported HPC task's device info and
 * test result, filling the passed record in place and returning it. After setting the gauge's
 * identity, range and sensor type, it loads the default profile for the gauge's UUT type. That
 * profile's standard type then selects the accuracy form: a single verification-level FS percent
 * for JJG, or a two-segment custom accuracy otherwise. The JJG path can also append to and save
 * the global custom accuracy list. It then sets resolution, record number, interval, remarks,
 * industry norms, business type, calibration points, dates and environment, and builds as-found
 * and as-left data from one shared profile.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.IO.Ports;

using Cal2.Wpf.ModuleBase.EmbedTools;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Selbera.Comm.Common;
using Selbera.IO.USB;
using Selbera.Comm.Data.Common;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.LabDevices.Views;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.Calibrator.Views;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Windows.Threading;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    #region HPCHomePage
    /// <summary>
    /// 执行HPC文件导入的主页
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 通用压力校准记录
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="taskCommonInfo"></param>
        /// <param name="TestInfo"></param>
        /// <returns></returns>
        private CalibrationRecord CommonDigitalRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureDigitialGauge taskCommonInfo, DITestResultInfo TestInfo)
        {
            // A fresh gauge info object replaces any earlier UUT info; every cast to
            // DigitalPressureGaugeInfo below relies on this object.
            calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
            // FirstOrDefault yields null when uutTypeList has no digital pressure gauge entry, and
            // that null type is then passed to the profile and period lookups below.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            // The converted LRV and URV feed the range here and, in the non-JJG branch, the span,
            // the split point and both segment bounds.
            double lrv = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double urv = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(lrv, urv, taskCommonInfo.InputInfo.Unit.Name);

            // Maps the task's pressure type to the sensor letter; any other value leaves
            // SensorType as the new info object set it.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                    break;
                default:
                    break;
            }
            // The profile must be loaded before the accuracy branch, because its StandardType
            // chooses JJG or custom accuracy here and the business type further down.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType); //记录配置
            // Both helpers get a one-item collection wrapping just this profile, and both must run
            // before its item list is copied into the calibration info.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            
            // JJG gauges get one verification-level accuracy whose FS percent is the task value
            // rounded to 7 digits.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {   //检定用精度
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                try
                {
                    // First throws when no AccuracyList entry lies within 0.00001 of the FS
                    // percent, and the catch below treats that exception as the not-found case.
                    double accuracyFS = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();  //覆盖程序设置
                }
                catch
                {
                    // An FS percent missing from AccuracyList is appended to the custom list in
                    // memory and then persisted.
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);
                    SystemSetDAO cms = new SystemSetDAO("", "CalSettings");
                    // The whole custom list is written as one colon-joined string under
                    // CalSettings, CustomAccuracyList, DigitalPressureGauge, and saved at once.
                    cms.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    cms.Save();
                }
            }
            else
            {   //计量精度
                // Span of the gauge; e.g. LRV -100 and URV 100 give 200.
                double range = urv - lrv;

                // The split point between the two accuracy segments lies a percentage of the span above LRV,
                // rounded to 7 digits; e.g. range 0..10 with AccuracyDividedPercent 20 gives 2.
                var rangeDivided = Cal2.Util.DecimalDigitsRound.RoundDouble45(lrv + range * taskCommonInfo.AccuracyDividedPercent / 100, 7);
                // FS and RD accuracies are rounded to 7 digits, the same rounding used for the
                // split point.
                var fsValue = Cal2.Util.DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
                var rdValue = Cal2.Util.DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyRD, 7);

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;
                // The two segments meet at the split point: the first, LRV to split, carries the
                // FS value in its fourth argument with zero RD; the second, split to URV, carries
                // the RD value in its third argument. With 0..10 and a split of 2, readings 0 to 2
                // use FS and 2 to 10 use RD; a divided percent of 0 makes the first segment
                // zero-width.
                SegmentAccuracyItem segment1 = new SegmentAccuracyItem(lrv, rangeDivided, 0, fsValue, 0, taskCommonInfo.InputInfo.Unit.Name);
                SegmentAccuracyItem segment2 = new SegmentAccuracyItem(rangeDivided, urv, rdValue, 0, 0, taskCommonInfo.InputInfo.Unit.Name);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(segment1);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(segment2);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
            }

            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Cal2.Util.DecimalDigitsRound.RoundDouble45(taskCommonInfo.Resolution, 7);
            
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // Snaps resolution to a power of ten: if GetDataDigits reports 3 decimal digits,
            // resolution becomes 10^-3 = 0.001, and 0 digits give 1.
            int digitsCount = Cal2.Util.DecimalDigitsRound.GetDataDigits((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution); //根据分辨率计算小数位数
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -1 * digitsCount);  //根据小数位数重计算分辨力

            //record number
            SnHelper.SetRecordNo(calibrationRecord, P06Prefix);

            // If SetRecordNo leaves no record number, the prefix plus the device name is used
            // instead.
            if (String.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))  //如果没有设置subSn 则添加校准设备编码
            {
                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }

            CalibratingPeriodDefinition calibratingPeriodDefinition;
            // The period lookup takes the UUT info filled above, so it has to run after type and
            // range are set.
            calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);

            // Without a period definition the interval keeps its prior value; the due date below
            // is computed only when it has one.
            if (calibratingPeriodDefinition != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
            }

            // The interval type list is attached whether or not a period definition was found.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                        

            // Notes from the task become the record remark, replacing any earlier remark.
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes; //备注

            // The first norm supplies the code and name, and every norm is copied into a new
            // serializable list; null or empty norms leave these fields untouched.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var serIndustryNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serIndustryNorm);
                }
            }

            // JJG records are verifications whose display mode follows the global
            // IsCalibrationMode flag; all others are calibrations always shown in calibration
            // mode.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                {//校准模式
                    calibrationRecord.JJGCalibrationMode = true; //强制设置, 校准模式, 按规程显示
                }
                else
                { //检定模式
                    calibrationRecord.JJGCalibrationMode = false; //强制设置, 检定模式, 不按规程显示
                }
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true; //强制设置, 校准模式, 按规程显示
            }

            //测试数据
            PressureCalibrationProfile calibrationProfile = new PressureCalibrationProfile();
            calibrationProfile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;

            // Set-point count equals the file's point count; each point is rounded to 7 digits and
            // numbered from 1, and an empty array yields an empty profile.
            calibrationProfile.SetPointNumber = TestInfo.CalPoints.Length; //与文件中校准点的个数保持一致
            calibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                CalibrationPointInfo cpo = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(TestInfo.CalPoints[i],7));
                cpo.SequenceNumber = i + 1;
                calibrationProfile.Points.Add(cpo);
            }
            //创建时间
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            //校准时间
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;

            //到期
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            //环境条件
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            // The temperature unit comes from the default ambient setting, not from the file,
            // while temperature and humidity are stored as their ToString text.
            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            //循环次数
            calibrationProfile.Cycles = TestInfo.Repeats;

            //as found
            calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            
            //as left
            calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, calibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            // As-found and as-left data were built as separate objects over the same profile
            // instance and global accuracy settings; the record returned is the very instance
            // passed in, so the caller's reference already holds every change.
            CalibrationRecord solidCalibrationRecord = calibrationRecord;
            return solidCalibrationRecord;
        }
    }
    #endregion

}
