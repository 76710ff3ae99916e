/*
 * Builds a digital pressure gauge calibration record from an imported HPC task. The gauge
 * description and the test result supply identity, range, pressure type, accuracy, resolution and
 * calibration points. The default UUT profile and global parameters supply calibration items,
 * interval, norms and business type. The steps must run in order because later ones read earlier
 * results: the profile is loaded before the accuracy branch checks its standard type, and the
 * interval is set before the due date is computed. The point profile is finished before both
 * test-data sets are built from it. A JJG accuracy not yet in the global list is appended to the
 * custom list and saved to settings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using SCL = System.Collections;

using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;


using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Wpf.Helpers;


using Selbera.Comm.Core;
using Selbera.IO.USB;

using Cal2.Core;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.UserPlugin;
using Cal2.Util;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Fills in and returns the same record object it is given. Every later `as
        /// DigitalPressureGaugeInfo` cast depends on the UUTInfo replacement made first.
        /// </summary>
        private CalibrationRecord CommonDigitalRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureDigitialGauge taskCommonInfo, DITestResultInfo TestInfo)
        {
            // Replaces any existing UUTInfo, so earlier gauge details on the record are discarded.
            calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();

            //类型
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100200).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            //规格名称
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            // The task Id is formatted with the "N" specifier to give the UUT identifier.
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            // When searching is off, only the serial number is copied. Otherwise GetUUTDetailInfo
            // looks up the UUT details by that serial number.
            if (IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            }
            else
            {
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN);
            }
            // LRV and URV are computed once here and reused for the range, the accuracy segments
            // and the split point.
            double LRV = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double URV = floatToDouble(taskCommonInfo.InputInfo.URV);

            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(LRV, URV, taskCommonInfo.InputInfo.Unit.Name);

            // Maps the three known task pressure types to sensor types A, D and G. Any other value
            // leaves SensorType at whatever the new DigitalPressureGaugeInfo holds by default.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case Selbera.Comm.Data.Common.PressureType.差压:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                    break;
                case Selbera.Comm.Data.Common.PressureType.压差:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                    break;
                case Selbera.Comm.Data.Common.PressureType.表压:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                    break;
                default:
                    break;
            }
            //uutconfiguration
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // The profile's calibration items are initialised and then overlaid with saved
            // settings before the list is copied into CalibrationInfo. Reordering these calls
            // would copy an unprepared list.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            //accuracy

            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyFS, 7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                // First() throws when no listed accuracy lies within 0.00001 of FSPercent, so the
                // catch block runs for an accuracy not yet known.
                try
                {
                    double num = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // Appends the new accuracy and persists the whole custom list, joined with ':'
                    // separators, under CalSettings. The list then survives restarts, and the next
                    // import with the same value takes the try path.
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);
                    SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    systemSetDAO.Save();
                }
            }
            else
            {
                // Splits the range at a percentage of its span. With LRV 0, URV 10 and
                // AccuracyDividedPercent 20, the split point is 0 + 10 × 20 / 100 = 2.
                double range = URV - LRV;
                double num = DecimalDigitsRound.RoundDouble45(LRV + (double)range * (double)taskCommonInfo.AccuracyDividedPercent / 100.0, 7);

                double moveaccuracy = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyFS, 7);
                double rangeAccuracy = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyRD, 7);

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;

                // The lower segment (LRV to the split point) gets the FS-based accuracy as its
                // fourth argument and zero as its third. The upper segment (split point to URV)
                // gets the reverse, using the RD-based accuracy.
                SegmentAccuracyItem item1 = new SegmentAccuracyItem(LRV, num, 0, moveaccuracy, taskCommonInfo.InputInfo.Unit.Name);
                SegmentAccuracyItem item2 = new SegmentAccuracyItem(num, URV, rangeAccuracy, 0, taskCommonInfo.InputInfo.Unit.Name);

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item1);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item2);

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
            }

            //resolution
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.Resolution, 7);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // Normalises the resolution to a power of ten from its digit count. If GetDataDigits
            // returns 3 for 0.005, the stored resolution becomes 0.001.
            int precisionDigit = DecimalDigitsRound.GetDataDigits((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -precisionDigit);

            // With the plugin's record-number option off, the number is P06Prefix plus the next
            // UUT serial for this classification and type. If no serial is returned, the device
            // name is used instead. With the option on, the plugin supplies the whole number.
            if (Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo == false)
            {
                SerialNumber serialNumber = Cal2.DataAccess.DataClass.SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (serialNumber != null)
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }

            //CalibrationInfo
            calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DigitalPressureGauge.CalIntervalValue;
            // These interval values must be set before the due date is computed below.
            calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DigitalPressureGauge.CalIntervalDateTypeID;


            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            // The first industry norm supplies the code and name, and all norms are copied into a
            // serializable list. A null or empty list leaves these fields unchanged.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (Cal2.DomainModel.TestConfiguration.IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(item);

                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }
            // JJG profiles are recorded as verification, with JJGCalibrationMode following the
            // global calibration-mode flag. Other standards are always calibration, with the mode
            // set to true.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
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
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration; //校准
                calibrationRecord.JJGCalibrationMode = true;
            }
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;

            // Each test-result point is rounded to seven digits and numbered from 1 in its
            // original order. SetPointNumber equals the count of points.
            profile.SetPointNumber = TestInfo.CalPoints.Length;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                CalibrationPointInfo calpoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(TestInfo.CalPoints[i], 7));
                calpoint.SequenceNumber = i + 1;
                profile.Points.Add(calpoint);
            }

            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The due date is derived from the calibration date taken from the test result, using
            // the interval value and type set above.
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            // Cycles is assigned before the test data are built, so both sets see the repeat
            // count.
            profile.Cycles = TestInfo.Repeats;
            // As-found and as-left data are both built from the same profile object, gauge info
            // and global accuracy settings.
            calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            return calibrationRecord;
        }
    }
}
