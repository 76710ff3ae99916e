/*
 * Fills a calibration record for a digital pressure gauge from an imported task's device
 * description and its test result. The device info sets the gauge's range, sensor type, accuracy
 * and resolution. The default profile for the gauge's type then decides whether the record is a
 * JJG verification or a calibration. Global settings supply the calibration interval, the accuracy
 * lists and the calibration mode. The imported set points, repeat count, dates and ambient
 * readings become a pressure profile, from which the as-found and as-left test data are built.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region 任务





        #endregion

        #region 辅助函数
        /// <summary>
        /// Mutates and returns the passed record, so the order of steps matters. UUTInfo must exist
        /// before every later cast. UUTConfiguration must be set before the accuracy branch reads
        /// StandardType. CalibrationDate must be set before DueDate is derived. Resolution is
        /// rounded to 7 decimals and then replaced by a power of ten from its digit count: if
        /// GetDataDigits yields 3, it becomes 0.001.
        /// </summary>
        private CalibrationRecord CommonDigitalRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureDigitialGauge taskCommonInfo, DITestResultInfo TestInfo)
        {
            //required first
            calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
            // Picks the UUT type whose ID is 100200 from uutTypeList; FirstOrDefault yields null
            // when none matches. That value feeds GetDefaultUUTProfile and, through UUTTypeID, the
            // record-number lookup further down.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable<UUTType>().Where<UUTType>(t => t.UUTTypeID == 100200)
                                                     .FirstOrDefault<UUTType>();
            // The classification is fetched by the fixed ID 100; its ClassID is later passed to
            // SerialNumberDAO.GetUUTRecordNo.
            calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            // LRV and URV are kept as locals because they are reused for the range and as the
            // outer bounds of the segment accuracy in the non-JJG branch.
            double LRV = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double URV = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range = new PressureRange(LRV, URV, taskCommonInfo.InputInfo.Unit.Name);
            // Only Absolute, Difference and Gauge are mapped; any other PressureType leaves
            // SensorType at whatever the new DigitalPressureGaugeInfo holds by default.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Difference:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                    break;
                default:
                    break;
            }

            //use the default uut configuration
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(
                        calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            //accuracy setting
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                // First throws when no listed accuracy level lies within 0.00001 of the rounded
                // FSPercent, and that exception is what routes control into the catch. The lookup
                // therefore acts as a membership test, and any other exception raised here also
                // ends in the catch.
                try
                {
                    double FSPercent = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable<double>()
                         .Where<double>(t => Math.Abs(t - (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First<double>();
                }
                catch
                {
                    // Appends the unmatched level to the custom list before saving, so the joined
                    // string written below includes it.
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add(
                            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent); //保存：精度等级
                    //保存
                    var systemSetDAO = new SystemSetDAO("", "CalSettings");
                    // Writes the whole custom list, joined with ":", as one value through
                    // SystemSetDAO; Save is called after SetValue to persist it.
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge",
                          DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    systemSetDAO.Save();
                }
            }
            else
            {
                // Splits the span at AccuracyDividedPercent percent above LRV. For example, LRV 0,
                // URV 10 and 20 percent give 0 + 10 × 20 / 100 = 2, so the first segment covers 0
                // to 2 and the second covers 2 to 10.
                double rangeAdd = URV - LRV;
                double addPercent = DecimalDigitsRound.RoundDouble45(LRV + rangeAdd * taskCommonInfo.AccuracyDividedPercent / 100, 7);
                double FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
                double RDPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyRD, 7);

                //Use accuracy range method to input
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;
                // The lower segment passes zero and FSPercent in the third and fourth arguments;
                // the upper segment passes RDPercent and zero. Each segment therefore carries only
                // one of the two accuracy values.
                SegmentAccuracyItem item1 = new SegmentAccuracyItem(LRV, addPercent, 0, FSPercent, taskCommonInfo.InputInfo.Unit.Name);
                SegmentAccuracyItem item2 = new SegmentAccuracyItem(addPercent, URV, RDPercent, 0, taskCommonInfo.InputInfo.Unit.Name);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = new SegmentAccuracy();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item1);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(item2);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
            }
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.Resolution, 7);
            //default
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //had to convert the resolution info
            int digits = DecimalDigitsRound.GetDataDigits((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution);
            (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -digits);
            // When the plugin's record-number option is off, the number comes from SerialNumberDAO
            // with P06Prefix prepended. If no serial number is returned, the device name is used
            // after the prefix instead. When the option is on, the plugin supplies the whole
            // number.
            if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber s = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID,
                    calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (s != null)
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + s.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                calibrationRecord.CalibrationInfo.RecordNo =
                   UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }
            calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DigitalPressureGauge.CalIntervalValue;
            calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DigitalPressureGauge.CalIntervalDateTypeID;
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            // A null or empty norm list leaves the norm fields untouched. Otherwise the first norm
            // becomes the primary code and name, and every norm is copied, in order, into a new
            // serializable list.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm newItem = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(newItem);

                }
            }



            //MeasurementProcesses, important!
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // JJG standards produce a verification whose mode follows the global
                // IsCalibrationMode flag.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.JJGCalibrationMode = true;//满量程        
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode = false;//首末点  
                }
            }
            else
            {
                // Any non-JJG standard is recorded as a calibration and always uses full-range
                // mode.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;//满量程      
            }
            // The profile reuses the gauge's Range object, and its point count equals the number
            // of imported set points. An empty CalPoints array yields a profile with no points.
            PressureCalibrationProfile Profile = new PressureCalibrationProfile();
            Profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
            Profile.SetPointNumber = TestInfo.CalPoints.Length;
            Profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                // Each set point is rounded to 7 decimals, and SequenceNumber is 1-based, so
                // CalPoints {0, 5, 10} become points numbered 1, 2 and 3.
                CalibrationPointInfo a_Point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(TestInfo.CalPoints[i], 7));
                a_Point.SequenceNumber = i + 1;
                Profile.Points.Add(a_Point);
            }
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;

            calibrationRecord.CalibrationInfo.DueDate =
                           CalibrationIntervalDateType.GetCalRecordDueDatetime(
                           calibrationRecord.CalibrationInfo.CalibrationDate,
                           calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                           calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //add humidity
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            // Temperature and humidity are stored as text through ToString, not as numbers.
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            // add cycles
            Profile.Cycles = TestInfo.Repeats;

            // Both test-data objects are built from the same gauge info, the same Profile instance
            // and the global accuracy settings. Profile.Cycles is assigned just before these
            // lines, so it must stay ahead of them.
            calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo, Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);


            // Returns the same instance that was passed in, now fully populated.
            return calibrationRecord;

        }

        #endregion
    }
}
