/*
 * Builds an I/P converter calibration record from one imported task and its test result. It fills
 * the unit details, the electric input range and pressure output range, the default profile and
 * calibration items, the accuracy, the record number, the interval, the norms, the business type,
 * dates and ambient conditions. It then makes as-found and as-left test data from the task's set
 * points. Order matters: the profile must be loaded before its StandardType picks the accuracy
 * type and business type, and the interval must be settled before the due date is computed.
 */
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Writes into the record it is given and returns that same instance, so the caller's
        /// record is changed in place.
        /// </summary>
        private CalibrationRecord CommonIPConverterRecord(CalibrationRecord calibrationRecord, DIInstrumentIPConverter taskCommonInfo, DITestResultInfo TestInfo)
        {
            // A fresh IPConvertersInfo replaces any earlier UUT info, and every later cast to
            // IPConvertersInfo depends on this assignment.
            calibrationRecord.UUTInfo = new IPConvertersInfo();
            // Takes the first I/P converter type from uutTypeList, or the default if none matches;
            // GetDefaultUUTProfile later reads this type.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable()
                .Where(t => t.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            Cal2.DomainModel.UUT uut = null;
            // When searching is off, the factory number comes straight from the task SN and uut
            // stays null. Otherwise GetUUTDetailInfo looks the unit up by SN and may set uut
            // through ref.
            if (IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            }
            else
            {
                // Whatever uut ends up holding here decides whether the calibration interval comes
                // from the unit or from CalibratingPeriodDAO further down.
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN, ref uut);
            }
            calibrationRecord.UUTInfo.InstallLocation = taskCommonInfo.Location;

            //量程
            var LRV = floatToDouble(taskCommonInfo.InputInfo.LRV);
            var URV = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal();
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV = LRV;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.URV = URV;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Unit = taskCommonInfo.InputInfo.Unit.Name;

            //压力信号
            var OutLRV = floatToDouble(taskCommonInfo.OutputInfo.LRV);
            // The same output bounds and unit feed both OutputSignal and Range as two separately
            // constructed PressureRange objects.
            var OutURV = floatToDouble(taskCommonInfo.OutputInfo.URV);
            (calibrationRecord.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(OutLRV, OutURV, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as IPConvertersInfo).Range = new PressureRange(OutLRV, OutURV, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as IPConvertersInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.OutputInfo.Resolution, 6);
            (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = taskCommonInfo.XferFunType == XferFunTypes.Linear ? TransferFunction.Linear : TransferFunction.SquareRoot;
            // Only Absolute, Differential and Gauge are mapped; any other pressure type leaves
            // SensorType at its existing value.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case Selbera.Comm.Data.Common.PressureType.Absolute:
                    (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = MetrologyBase.PressureSensorType.A;
                    break;

                case Selbera.Comm.Data.Common.PressureType.Differential:
                    (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = MetrologyBase.PressureSensorType.D;
                    break;

                case Selbera.Comm.Data.Common.PressureType.Gauge:
                    (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = MetrologyBase.PressureSensorType.G;
                    break;
            }
            //试验配置
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Both helpers take a collection, so the single profile is wrapped in a one-item list.
            // CalibrationItemList is read only after both have run on it.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            Cal2.DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            //回写精度等级
            (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy = new PressureAccuracy();
            // JJG profiles grade accuracy as a verification level and all others as full span;
            // FSPercent itself is the task value rounded to 7 decimals.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.FullSpan;
            (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as IPConvertersInfo).AccuracyStr = (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.ToString();
            // First throws when no predefined accuracy lies within 0.00001 of FSPercent, and the
            // catch then treats the value as custom. For example, 0.5 found in AccuracyList
            // changes nothing, while an absent 0.35 is appended to CustomAccuracyList and saved as
            // a ":"-joined string.
            try
            {
                var data = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable()
                              .Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent) < 0.00001d).First();
            }
            catch
            {
                // The catch handles any exception from the lookup the same way.
                GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent);
                SystemSetDAO sysSetDAO = new SystemSetDAO("", "CalSettings");
                sysSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.AsEnumerable().ToArray().JoinWithIC(":"));
                sysSetDAO.Save();
            }
            //服务条件
            (calibrationRecord.UUTInfo as IPConvertersInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // If SetRecordNo leaves the number empty, it falls back to RecordNoPrefix plus the
            // device name; for example, prefix "R-" and device "PY101" give "R-PY101".
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + taskCommonInfo.DeviceName;
            // The unit's own interval is used only when uut was found and has both an interval and
            // a date type; otherwise the period configured for this UUT info is tried.
            if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval == null ? null : (int)(uut.CalInterval);
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType == null ? null : (int)(uut.CalIntervalDateType);
            }
            else
            {
                //校准有效期
                var calPeriod = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                // If neither the UUT nor CalibratingPeriodDAO gives an interval, CalIntervalValue
                // keeps whatever it had, and the DueDate line is skipped if it is still null.
                if (calPeriod != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriod.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriod.DateType.ID;
                }
            }
            // Fills the list of interval date types the record can choose from, whichever source
            // the interval came from.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();

            //备注
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;
            //依据标准
            SerializableIndustryNorm snit;
            // The first norm in the profile supplies the code and name, and every norm is copied
            // into a serializable list. With no norms, these three fields are left untouched.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var node in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    snit = new SerializableIndustryNorm(node);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(snit);
                }
            }
            //业务类型
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // JJG profiles are verifications, and their calibration mode follows the global
                // IsCalibrationMode switch.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                //校准模式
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
                // Non-JJG profiles are always calibrations with JJGCalibrationMode set to true.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }
            //日期
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            //校准
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The received date is set one day before the test ran, so a test executed on day 10
            // shows receipt on day 9.
            calibrationRecord.CalibrationInfo.ReceivedDate = TestInfo.ExecuteDateTime.AddDays(-1);
            calibrationRecord.CalibrationInfo.VerificationDate = null;
            // The due date is computed from the calibration date, the interval value and its date
            // type object, only when an interval value exists.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            //环境条件
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            // Only the temperature value comes from the test result; the unit is always the
            // default ambient temperature unit. Both values are stored as text.
            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            // The profile describes the run as the test result recorded it: the input electric
            // range, the point count and the repeat count.
            var ipprofile = new IPConvertersCalibrationProfile();
            ipprofile.ElectricRange = (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal;
            ipprofile.SetPointNumber = TestInfo.CalPoints.Length;

            //程序发压点序号
            ipprofile.Points = new ObservableCollection<CalibrationPoint.CalibrationPointInfo>();
            // Each set point is converted to double and numbered from 1, so five points get
            // sequence numbers 1 to 5 in array order.
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                var value = floatToDouble(TestInfo.CalPoints[i]);
                CalibrationPoint.CalibrationPointInfo point = new CalibrationPoint.CalibrationPointInfo(value);
                point.SequenceNumber = i + 1;
                ipprofile.Points.Add(point);
            }

            ipprofile.Cycles = TestInfo.Repeats;
            // As-found and as-left data are built as separate objects from the same unit info,
            // profile and global accuracy settings.
            calibrationRecord.AsFoundData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, ipprofile, GlobalParam.Instance.IPConverters.Accuracy);
            calibrationRecord.AsLeftData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as IPConvertersInfo, ipprofile, GlobalParam.Instance.IPConverters.Accuracy);

            return calibrationRecord;
        }
    }
}
