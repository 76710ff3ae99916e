/*
 * Builds a pressure-switch calibration record from one imported pneumatic task and its test
 * result, for the partial HPCTaskImportViewModel. The single method runs top to bottom: it sets
 * the instrument identity, range and sensor type, then loads the default profile for the UUT type
 * and derives accuracy, interval and norm data from that profile. Task timing and ambient values
 * are applied last. Shared view-model state is read along the way: uutTypeList, IsNotSearchUUT and
 * RecordNoPrefix. Global singletons (GlobalParam, SystemSetDAO) are also read, and the custom
 * accuracy list can be written back to settings.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Util;
using Selbera.Comm.Devices;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 导入气动任务单的记录
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Fills the passed record in place and returns the same instance;
        /// calibrationRecord.CalibrationInfo must already exist because it is dereferenced, and
        /// UUTInfo is always replaced with a fresh PressureSwitchInfo.
        /// </summary>
        private CalibrationRecord CommonSwitchRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureSwitch taskCommonInfo, DITestResultInfo TestInfo)
        {
            #region 设置通用校准信息

            //创建记录表
            calibrationRecord.UUTInfo = new PressureSwitchInfo();
            // FirstOrDefault leaves UUTType null when uutTypeList has no switch entry, and that
            // null then reaches the default-profile and period lookups below.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_SWITCHES).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);//  压力校准器
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");

            //不按SN到数据库查询OR查询不到UUT型号
            #region 如果不按SN到数据库搜索被校表或者数据库中没有相应型号的CommonInfo.SN的UUT，把标准表组装回来的SN赋值
            //如果按SN搜索被校表并且能在数据库中找到相应型号的CommonInfo.SN的UUT，
            //把被校表相应型号信息发布到calibrationRecord.UUTInfo里面

            UUT uut = null;

            // When SN lookup is off, the task SN is copied straight into FactoryNo and uut stays
            // null. Otherwise GetUUTDetailInfo receives uut by ref so it can assign the found UUT,
            // which the interval logic further down depends on.
            if (IsNotSearchUUT)
            {
                //设置厂编SN
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            }
            else
            {
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN, ref uut);


            }
            #endregion

            calibrationRecord.UUTInfo.InstallLocation = taskCommonInfo.Location;

            // LRV and URV go through floatToDouble before building the PressureRange, which also
            // takes its unit name from the task input.
            double lrv = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double urv = floatToDouble(taskCommonInfo.InputInfo.URV);
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new MetrologyBase.PressureRange(lrv, urv, taskCommonInfo.InputInfo.Unit.Name);
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.InputInfo.Resolution, 6);//由于误差传递的原因，这里的分辨率会与实际的分辨率不吻合，所以把数据精度调整到更高位
            // There is no default branch, so any other pressure type leaves SensorType at whatever
            // PressureSwitchInfo starts with.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case Selbera.Comm.Data.Common.PressureType.Absolute:
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                    break;
                case Selbera.Comm.Data.Common.PressureType.Differential:
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                    break;
                case Selbera.Comm.Data.Common.PressureType.Gauge:
                    ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                    break;
            }
            // The profile depends on UUTType set above, and its StandardType later decides the
            // accuracy type, the business type and the calibration mode.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);//默认
            // Both setup calls take a collection, so the single configuration is wrapped in a
            // one-element ObservableCollection; both wrappers hold the same configuration object.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration }, null);
            // CalibrationItemList is read only after the two setup calls, so the record gets
            // whatever they left on the configuration.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            //设置精度
            //存储精度信息
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
            //如果检定模式，设置精度为检定精度
            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG) ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = MetrologyBase.AccuracyType.VerificationLevel;
            else ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = MetrologyBase.AccuracyType.FullSpan;
            ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            //按照格式化的百分比去掉小数位数，例如：2.0
            (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();


            #region 更新自定义精度列表

            try
            {
                // First throws when no predefined accuracy lies within 0.00001 of FSPercent, and
                // that exception is what sends control into the catch block. For example, 1.6
                // matches a stored 1.600001, but 1.65 against a list of 1.6 and 2.5 throws.
                GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.Where(t => Math.Abs(t - ((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001).First();//如果预定义精度列表中存在
            }
            catch
            {
                // The catch runs on any exception from the check, and it adds the value without
                // testing whether CustomAccuracyList already contains it.
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add(((PressureGaugeInfo)calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);//添加自定义精度

                //保存自定义精度
                var cusDAO = new SystemSetDAO("", "CalSettings");
                // The whole custom list, not just the new value, is passed with ":" as the
                // separator and stored under CustomAccuracyList / SwitchPressureGauge.
                cusDAO.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray(), ":"));

                // Save comes after SetValue so the updated list is persisted before the import
                // continues.
                cusDAO.Save();
            }
            #endregion


            (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //给开关压力表添加对波按点的默认值
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;

            //根据设备默认配置，设置记录编号
            SetRecordNo(calibrationRecord);

            ////如果不根据设备个性化设置中配置获取校准记录编号，则配置一个默认的编号，
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + taskCommonInfo.DeviceName;


            // The UUT's own interval is used only when a UUT was found and both its value and date
            // type are set. Otherwise the period definition for this UUTInfo is consulted, and if
            // that also returns null the interval fields are left untouched.
            if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
            {//检验周期
                calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType;
            }
            else
            {
                CalibratingPeriodDefinition item = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (item != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = item.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = item.DateType.ID;
                }
            }

            // The type list is assigned in both branches' aftermath so the record always carries
            // the selectable day/month/year types.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();//添加周期时间类型列表，单位天，月，年
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;
            //增加国家计量规程列表
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm in the profile becomes the default code and name, and the list is
                // rebuilt from scratch, so repeated calls never duplicate entries. With no norms,
                // all three fields are left as they were.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }

            //设置记录编号class
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                //设置记录编号class，默认为校准模式
                calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Verification;//检定
                // Under JJG the mode follows the global IsCalibrationMode flag; every other
                // standard type forces JJGCalibrationMode to true.
                if (GlobalParam.Instance.IsCalibrationMode) { calibrationRecord.JJGCalibrationMode = true; }
                else { calibrationRecord.JJGCalibrationMode = false; }
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;//校准
                calibrationRecord.JJGCalibrationMode = true;
            }
            #endregion

            #region 设置任务单相关的校准信息
            // Dates come from the task and its test result rather than the import time, so
            // re-importing the same task reproduces the same dates.
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;//记录创建时间，即任务单创建时间
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;//校准时间，即任务单执行时间
            // AddDays keeps the time of day, so an execution at 09:30 gives a received time of
            // 09:30 on the previous day.
            calibrationRecord.CalibrationInfo.ReceivedDate = TestInfo.ExecuteDateTime.AddDays(-1);//收到日期，设置为执行任务单时间的前一天
            calibrationRecord.CalibrationInfo.VerificationDate = null;
            // The due date is computed only when CalIntervalValue was set above, either from the
            // looked-up UUT or from the period definition.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject); ;
            // Temperature and humidity are stored as their ToString text. The temperature unit
            // comes from the default ambient temperature, not from the task.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            //校准人与审核人没改

            return calibrationRecord;
            #endregion
        }

    }
}
