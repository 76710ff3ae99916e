/*
 * Fills a calibration record for a digital pressure gauge from a scanned task. It sets the device
 * identity, range, sensor type, default profile and calibration items, then the accuracy,
 * resolution, record number, date, interval, due date, norms and business type, and finally the
 * set points and the as-found and as-left test data. The accuracy form depends on the profile's
 * standard type: a JJG profile gets one full-scale value, any other gets two range segments. Order
 * matters, because the standard type is known only once the default profile is loaded, and the
 * test data is built from the finished device info.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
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
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 对电子压力计数据进行公共的解析赋值
        /// </summary>
        private CalibrationRecord CommonDigitalRecord(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
            // Takes the first entry in P_uutTypeList whose UUTTypeID is 100200. If none matches,
            // UUTType is null, and that null is then passed on to the default-profile lookup
            // below.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100200).FirstOrDefault();

            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // The helper returns a record, and the method goes on with that returned object.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT ms = null;
            // When IsNotMatchUUT is set, only the factory number is copied from the task's UUTID
            // and ms stays null. Otherwise GetUUTDetailInfo looks the device up and can fill ms
            // through ref; ms later decides where the calibration interval comes from.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref ms);
            }

            //被校的量程

            double rmin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            // Both range ends pass through floatToDouble. They are used both for the Range and for
            // the span that drives the default resolution further down.
            double rmax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);

            ((PressureGaugeInfo)calibrationRecord.UUTInfo).Range = new PressureRange(rmin, rmax, scanedTask.TaskCalInfo.UUTInputUnit);
            //被校准的类型
            ((PressureGaugeInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.G;

            //根据类型与被校的助记符确定需要的信息
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

            // Both calls get the default profile wrapped in a one-element collection.
            // CalibrationItemList is read only after them, so whatever they set up on that profile
            // is carried into CalibrationItemConfig.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // The standard type comes from the profile loaded just above, so this branch can't be
            // moved before the profile lookup.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy=new PressureAccuracy();
                ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double) scanedTask.TaskCalInfo.UUTFSError, 7);
                ((PressureGaugeInfo) calibrationRecord.UUTInfo).AccuracyStr =
                    ((PressureGaugeInfo) calibrationRecord.UUTInfo).Accuracy.ToString();

                try
                {
                    // Checks whether the rounded full-scale percent matches a standard accuracy
                    // within 0.00001; the result is discarded. First throws when nothing matches,
                    // and any exception here, not only an empty match, leads into the catch.
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    // A non-standard accuracy is added to the in-memory custom list. The whole
                    // list is then written to the CalSettings section as one string joined with
                    // ":" and saved, so it persists beyond this import.
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add(((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent);
                    var customAccuracyItem = new SystemSetDAO("", "CalSettings");
                    customAccuracyItem.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                    customAccuracyItem.Save();
                }
                
            }
            else
            {
                //DPC2类型的内容处理
                double minus = scanedTask.TaskCalInfo.UUTInputMax - scanedTask.TaskCalInfo.UUTInputMin;
                // The breakpoint between the two accuracy segments is the low end plus span times UUTFSPercent /
                // 100, so a 0 to 10 range with UUTFSPercent 20 splits at 2. Below it the
                // full-scale error applies, above it the reading error.
                double middle = DecimalDigitsRound.RoundDouble45((scanedTask.TaskCalInfo.UUTInputMin + minus * scanedTask.TaskCalInfo.UUTFSPercent / 100), 7);
                //精度的处理
                double fse = DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.UUTFSError, 7);
                // Both error values are rounded to 7 decimals. In the segment constructors below,
                // the third argument carries the reading error and the fourth the full-scale
                // error, and each segment sets the other one to zero.
                double rde = DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.UUTRDError, 7);
                //范围精度（SegmentAccuracyItem）的处理
                    ((PressureGaugeInfo) calibrationRecord.UUTInfo).Accuracy =new PressureAccuracy();
                    ((PressureGaugeInfo) calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.Custom;
                    // The lower segment runs from the range minimum up to the breakpoint. The
                    // upper segment starts at that same breakpoint, so the two segments share one
                    // boundary value.
                    var accuracyMin = new SegmentAccuracyItem(scanedTask.TaskCalInfo.UUTInputMin, middle, 0, fse, 0, scanedTask.TaskCalInfo.UUTInputUnit);
                    var accuracyMax = new SegmentAccuracyItem(middle, scanedTask.TaskCalInfo.UUTInputMax, rde, 0, 0, scanedTask.TaskCalInfo.UUTInputUnit);
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.SegmentAccuracy=new SegmentAccuracy();
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.SegmentAccuracy.AccuracyItems=new ObservableCollection<SegmentAccuracyItem>();
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(accuracyMin);
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(accuracyMax);
                    ((PressureGaugeInfo) calibrationRecord.UUTInfo).AccuracyStr =
                        ((PressureGaugeInfo) calibrationRecord.UUTInfo).Accuracy.ToString();
            }
            // The span uses Math.Abs, so a reversed min and max still gives a positive span. The
            // resolution found here is then replaced by ten to the minus number of digits that
            // GetDataDigits reports; a count of 3, for example, gives 0.001.
            double uutresolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(rmax - rmin), (double)scanedTask.TaskCalInfo.UUTFSError);
            ((PressureGaugeInfo)calibrationRecord.UUTInfo).Resolution = uutresolution;

            ((PressureGaugeInfo)calibrationRecord.UUTInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //分辨率的位数
            int digit = DecimalDigitsRound.GetDataDigits(((PressureGaugeInfo)calibrationRecord.UUTInfo).Resolution);
            ((PressureGaugeInfo)calibrationRecord.UUTInfo).Resolution = Math.Pow(10, -digit);



            //设置记录号
            SetRecordNo(calibrationRecord);

            // Falls back to RecordNoPrefix followed by the UUT name when SetRecordNo left the
            // record number null or empty.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            // DateTime.Parse reads TaskUpdateTime using the current culture's formats.
            try
            {
                //检定时间
                calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(scanedTask.TaskUpdateTime);
            }
            catch (Exception e)
            {
                // If the text can't be parsed, the error is only logged and CalibrationDate keeps
                // whatever value it already had, which the due date below is then based on.
                Cal2Logger.Instance.Exception(e);
            }

            // An interval from the matched device is used only when both its value and its date
            // type are present. Otherwise the interval is looked up by device info, and if that
            // lookup also returns null, no interval is set.
            if (ms != null && ms.CalInterval!=null && ms.CalIntervalDateType!=null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = ms.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = ms.CalIntervalDateType;
            }
            else
            {
                var calIntervalValue = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if(calIntervalValue!=null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calIntervalValue.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType =calIntervalValue.DateType.ID;
                }
            }
            // A due date is computed only when an interval value exists. The value is cast to int,
            // so any fractional part is dropped.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue != null)
                calibrationRecord.CalibrationInfo.DueDate =
                CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate,
                    (int)calibrationRecord.CalibrationInfo.CalIntervalValue,
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            //如何判断是JJG1036  = 检定  Q/GDW 11156.1-2013 = 校准 
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm supplies the code and name, and the list then copies every norm.
                // When the profile has no norms, all three fields are left untouched.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>(); 
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // For JJG profiles the business type is verification and the calibration-mode flag
                // follows the global setting. Any other standard type is treated as calibration,
                // with the flag always true.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.JJGCalibrationMode=true;
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode =false;
                }
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;  
                calibrationRecord.JJGCalibrationMode = true; 
            }



            //检定结果存放的地方
            var profile = new PressureCalibrationProfile();
            // The profile takes the same Range that was set on the device info above.
            profile.Range = ((PressureGaugeInfo)calibrationRecord.UUTInfo).Range;
            // SetPointNumber is taken from TaskCalPoints, while Points is built from
            // TaskCalPointList, so the two come from separate task fields.
            profile.SetPointNumber = scanedTask.TaskCalInfo.TaskCalPoints;

            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count; i++)
            {
                // Each point is rounded to 7 decimals and numbered from 1, so list index 0 becomes
                // sequence number 1.
                var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45((double)scanedTask.TaskCalInfo.TaskCalPointList[i], 7));
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            // A single cycle is used for every point.
            profile.Cycles = 1;

            // As-found and as-left data are built by separate constructor calls from the same
            // device info, profile and global accuracy settings.
            calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData((PressureGaugeInfo) calibrationRecord.UUTInfo, profile,GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData((PressureGaugeInfo) calibrationRecord.UUTInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            return calibrationRecord;
        }
    }
}
