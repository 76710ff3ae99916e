/*
 * Builds a digital pressure gauge calibration record from an imported HPC task's device
 * description and its test result. The method replaces the record's UUT info and fills in
 * identity, range, sensor type, accuracy and resolution. It loads the default profile for the
 * gauge type, then sets the record number, calibration interval, norms, business type, dates and
 * ambient conditions. Last, it turns the task's set points into a pressure calibration profile
 * that seeds the as-found and as-left test data. It changes and returns the record it is given,
 * and may also add an unknown accuracy grade to a global list and save that list.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPC任务导入的视图模型类
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// The caller must pass a record whose CalibrationInfo already exists, because its
        /// properties are assigned here and it is never created.
        /// </summary>
        private CalibrationRecord CommonDigitalRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureDigitialGauge taskCommonInfo, DITestResultInfo TestInfo)
        {
            calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
            // FirstOrDefault gives null if the loaded type list has no digital pressure gauge
            // entry, and that null then reaches GetDefaultUUTProfile.
            calibrationRecord.UUTInfo.UUTType = this.uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE).FirstOrDefault();

            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            Cal2.DomainModel.UUT uut = null;
            // With IsNotSearchUUT set, the serial number is stored as the factory number and uut
            // stays null. Otherwise GetUUTDetailInfo may fill uut through ref, and that later
            // decides where the calibration interval comes from.
            if (IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;

            }

            else
            {
                this.GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN, ref uut);
            }

            calibrationRecord.UUTInfo.InstallLocation = taskCommonInfo.Location;

            // lrv and urv are kept as locals because they are used again below to split the range
            // into accuracy segments.
            double lrv = this.floatToDouble(taskCommonInfo.InputInfo.LRV);
            double urv = this.floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new MetrologyBase.PressureRange(lrv, urv, taskCommonInfo.InputInfo.Unit.Name);
            // Pressure types other than these three leave SensorType at whatever the new
            // DigitalPressureGaugeInfo holds.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case global::Selbera.Comm.Data.Common.PressureType.Absolute:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                    break;
                case global::Selbera.Comm.Data.Common.PressureType.Differential:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                    break;
                case global::Selbera.Comm.Data.Common.PressureType.Gauge:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                    break;
            }

            //校准设置变更为默认设置
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Both calls take a collection, so the single default configuration is wrapped in a
            // fresh one-element collection. The item list they prepare is then copied into
            // CalibrationItemConfig.
            CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // Under the JJG standard, accuracy is a verification level made from the full-scale
            // percent rounded to 6 digits. Other standards get a two-segment custom accuracy
            // instead.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 6);
                calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                //如果UUT等级不属于缺省值中的一个,添加其到缺省值中,后续可以使用
                try
                {
                    // First throws when no default grade lies within 0.00001 of the FS percent.
                    // The catch uses that exception to mean "grade not found".
                    var accuraty = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // The new grade is added to the in-memory custom list, and the whole list is
                    // joined with ':' and saved under CalSettings / CustomAccuracyList /
                    // DigitalPressureGauge.
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);
                    SystemSetDAO systemDAO = new SystemSetDAO("", "CalSettings");
                    systemDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge",
                   GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                    systemDAO.Save();
                }
            }
            else
            {
                double diff = urv - lrv;
                // RA is the pressure where the range is split, placed at AccuracyDividedPercent of
                // the span. For example, lrv 0, urv 10 and 20 percent give diff 10 and RA 0 +
                // 10*20/100 = 2.
                double RA = DecimalDigitsRound.RoundDouble45(lrv + (diff) * taskCommonInfo.AccuracyDividedPercent / 100.0, 7);
                double FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
                double RD = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyRD, 7);

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;
                // segA covers lrv to RA and carries only the full-scale term, with the reading
                // term passed as 0. segB covers RA to urv and carries only the reading term RD,
                // with the full-scale term passed as 0.
                SegmentAccuracyItem segA = new SegmentAccuracyItem(lrv, RA, 0, FSPercent, 0, taskCommonInfo.InputInfo.Unit.Name);
                SegmentAccuracyItem segB = new SegmentAccuracyItem(RA, urv, RD, 0, 0, taskCommonInfo.InputInfo.Unit.Name);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>(); ;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(segA);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(segB);
                calibrationRecord.UUTInfo.AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
            }
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.Resolution, 6);

            calibrationRecord.UUTInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // Only the number of decimal digits of the task's resolution is kept: if GetDataDigits
            // returns 3 for 0.005, the resolution becomes 10^-3 = 0.001.
            int digits = DecimalDigitsRound.GetDataDigits((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -digits);

            // SetRecordNo may leave the number empty, so the fallback below joins RecordNoPrefix
            // with the device name.
            this.SetRecordNo(calibrationRecord);

            //如果记录编号为空,则新建
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = this.RecordNoPrefix + taskCommonInfo.DeviceName;
            // The interval comes from the matched UUT only when both its value and date type are
            // present. Otherwise it comes from the period table for this UUT info. If that lookup
            // returns null, the interval stays unset and no due date is computed later.
            if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval == null ? null : (int)uut.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType == null ? null : (int)uut.CalIntervalDateType;
            }
            else
            {
                CalibratingPeriodDefinition calPeriod = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (calPeriod != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriod.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriod.DateType.ID;
                }
            }
            #region 校准/检定参数



            // The full list of interval date types is attached so the record carries its own
            // choices.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;



            // The first norm gives the record's norm code and name, and every norm is copied into
            // a serializable list. With no norms, these fields keep their earlier values.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (Cal2.DomainModel.TestConfiguration.IndustryNorm one in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm si = new SerializableIndustryNorm(one);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(si);
                }
            }

            // JJG records are verifications whose JJGCalibrationMode follows the global
            // IsCalibrationMode setting. Every other standard is a calibration with
            // JJGCalibrationMode forced to true.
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
            #endregion 校准/检定参数

            #region 校准/检定数据
            // The profile reuses the UUT range just set. Its set point count equals the number of
            // task points, so both stay the same length.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
            profile.SetPointNumber = TestInfo.CalPoints.Length;

            profile.Points = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                // Each task point is rounded to 7 digits and numbered from 1 in task order.
                Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo point = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(TestInfo.CalPoints[i], 7));
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;

            // The received date is set to one day before the execution time. The verification date
            // is cleared.
            calibrationRecord.CalibrationInfo.ReceivedDate = TestInfo.ExecuteDateTime.AddDays(-1);
            calibrationRecord.CalibrationInfo.VerificationDate = null;

            // The due date is computed only when the matched UUT or the period lookup supplied an
            // interval.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text. The temperature unit comes from the
            // default ambient temperature, not from the task.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;            
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            // Cycles must be set before the test data is built below, since both test-data objects
            // are constructed from this profile.
            profile.Cycles = TestInfo.Repeats;

            //计算数值
            calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo), profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            // As-found and as-left data are two separate objects built from the same UUT info,
            // profile and global accuracy settings, so both start from the same points and cycle
            // count.
            calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo), profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            #endregion 校准/检定数据

            return calibrationRecord;
        }
    }
}
