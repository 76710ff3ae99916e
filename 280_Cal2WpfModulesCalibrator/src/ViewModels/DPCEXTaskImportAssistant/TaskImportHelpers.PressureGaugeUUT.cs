/*
 * Builds the calibrator's UUT records (dial, precision and digital pressure gauges, and
 * pressure/differential-pressure transmitters) from a task scanned off the device. Each
 * initializer first sets the UUT type and classification, then calls Initialize_UUTBaseInfo for
 * the shared identity, customer, dates and calibration interval, and then fills range, sensor
 * type, accuracy and resolution from the task's instrument data. The type must be set before that
 * call, because the interval lookup reads uutInfo.UUTType. The accuracy is compared with that
 * gauge kind's global accuracy list. When it is missing, it is appended to the custom list and
 * written back to the CalSettings store.
 */
using System;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain;
using Cal2.DataAccess.DataClass;
using Selbera.Comm.Devices.DPCEX;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// DPCEXTaskImportViewModel的帮助操作类
    /// </summary>
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        #region Public Methods

        #region 初始化当前任务检定器使用的内部UUT

        /// <summary>
        /// 初始化基础UUT信息
        /// </summary>
        private UUTBaseInfo Initialize_UUTBaseInfo(ScanedTask scanedTask, UUTBaseInfo uutInfo, ref UUT tempUUT)
        {
            // 调压计信息设置
            uutInfo.Model = scanedTask.Instrument.Model;
            uutInfo.Manufacturer = scanedTask.Instrument.Manufacturer;
            uutInfo.Customer = scanedTask.Instrument.Owner;
            uutInfo.InstallLocation = scanedTask.Instrument.Position;
            uutInfo.Remark = scanedTask.Instrument.Memo;

            // An empty or null createDate gives a null CreateDate. Any other text is parsed with
            // the current culture, and text that does not parse throws a FormatException out of
            // the whole initializer.
            uutInfo.CreateDate = string.IsNullOrEmpty(scanedTask.TaskHeader.createDate) ? null
                                                                                           : (DateTime?)System.DateTime.Parse(scanedTask.TaskHeader.createDate);
            uutInfo.UpdateDate = DateTime.Now;
            uutInfo.Operator = GlobalParam.Instance.LoginUserName;
            uutInfo.UUTName = scanedTask.TaskHeader.Name;
            // The serial number is the factory number. When the task carries none, the task name
            // is used, so FactoryNo is never left as an empty Sn.
            if (string.IsNullOrEmpty(scanedTask.TaskHeader.Sn))
            {
                uutInfo.FactoryNo = scanedTask.TaskHeader.Name;
            }
            else
            {
                uutInfo.FactoryNo = scanedTask.TaskHeader.Sn;
            }
            // Customer was already copied from Owner above. Only a non-empty owner is passed on to
            // PhaseUUTCustomer.
            if (!string.IsNullOrEmpty(scanedTask.Instrument.Owner))
            {
                uutInfo.Customer = scanedTask.Instrument.Owner;
                PhaseUUTCustomer(uutInfo, scanedTask.Instrument.Owner);
            }
            // When matching is enabled, GetUUTDetailInfo looks up the UUT by the task's DeviceNo
            // and may replace both uutInfo and tempUUT through their ref parameters. Its return
            // value becomes uutInfo, so the interval lookup below works on that object.
            if (IsNotMatchUUT == false)
            {
                uutInfo = GetUUTDetailInfo(scanedTask.DeviceNo, ref uutInfo, ref tempUUT);
            }
            

            // 校验周期设置
            var periodDef = CalibratingPeriodDAO.GetData(uutInfo.UUTType.UUTTypeID);
            // With no period definition for the type, CalIntervalDateType and CalInterval keep
            // whatever values the object already held.
            if (periodDef != null)
            {
                uutInfo.CalIntervalDateType = periodDef.DateType;
                // The period value is narrowed to a byte, so it must lie in 0–255 to be stored
                // unchanged.
                uutInfo.CalInterval = (byte)(periodDef.Value);
            }
            return uutInfo;
        }

        /// <summary>
        /// 初始化模拟压力表
        /// </summary>
        /// <param name="uutInfo">待处理的UUT对象</param>
        /// <returns>处理后的UUT对象</returns>
        private DialPressureGaugeInfo InitializeDialPressureGaugeUUT(ScanedTask scanedTask, ref DialPressureGaugeInfo uutInfo, ref UUT tempUUT)
        {
            #region 初始化

            // UUT类型设置
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(100100);

            // UUT分类设置
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            // 曲属性信息设置
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as DialPressureGaugeInfo;

            // Initialize_UUTBaseInfo may hand back a different object than the one passed in. The
            // as-cast restores the specific type and gives null if the returned object is another
            // subtype.
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认的服役状况

            // 量程设置 
            double lrv = scanedTask.Instrument.inputRange.lRV;
            double urv = scanedTask.Instrument.inputRange.uRV;
            // The parsed unit goes through UnitConversion before its symbol is taken, so the range
            // is stored in the converted unit rather than the task's raw unit text.
            string unit = UnitConversion(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            uutInfo.Range = new PressureRange(lrv, urv, unit);

            // 名义压力类型的设置 
            uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);

            //示值误差考核指标的设置 
            // 2016-1-12 通过任务单数据集读取精度
            uutInfo.Accuracy = new PressureAccuracy();
            // 从UUT型号配置获取的是压力型的配置
            var defConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);
            // A default profile under the JJG standard grades accuracy by verification level.
            // Every other standard grades it as a percentage of full span.
            if (defConfig.StandardType == IndustryStandardType.JJG)//如果满足校准规范的要求则使用校准级别精度的计量仪器
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }
            // 2016-7-14 四色五入精度
            double rhgAccuracy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);

            // 分辨率的设置
            // 2016-1-12 通过任务编号是任务单获取默认分辨率
            double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(urv - lrv), rhgAccuracy);
            // For dial gauges the scanned instrument's own resolution is used, rounded to seven
            // decimals. This requires scanedTask.PressureInstrument to be present.
            uutInfo.Resolution = Math.Round((double)scanedTask.PressureInstrument.Resolution, 7); 
            // The accuracy is the first error tolerance, which must exist. It is rounded to the
            // tolerance's own decimal count and then half-up to seven places. For example, a value
            // of 0.2500001 with Decimals 2 becomes 0.25.
            uutInfo.Accuracy.FSPercent = rhgAccuracy.RoundDouble45(7); // 允许误差的值
            // AccuracyStr is a string snapshot taken after both Type and FSPercent are set. Any
            // later change to Accuracy does not update it.
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();

            // 2016-3-16 将获取的精度添加到自定义精度中
            double ps;
            // First() throws when no list entry lies within 1e-5 of the accuracy, and any
            // exception here leads to the catch. For example, with FSPercent 0.3 and a list of
            // {0.25, 0.4}, 0.3 is added to the custom list. With FSPercent 0.25, nothing is saved.
            try
            {
                double tempAccuracy = uutInfo.Accuracy.FSPercent;
                ps = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tempAccuracy) < 1e-5).First();
            }
            catch
            {
                GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add(uutInfo.Accuracy.FSPercent);
                // The whole custom list is joined with ":" and stored under the DialPressureGauge
                // key of CalSettings. Save() then persists it, so the value is available beyond
                // this import.
                var globalDAO = new SystemSetDAO("", "CalSettings");
                globalDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", 
                    GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                globalDAO.Save();
            }

            #endregion
            return uutInfo;
        }

        /// <summary>
        /// 初始化精密压力表
        /// </summary>
        /// <param name="scanedTask">扫描到的任务</param>
        /// <param name="uutInfo">待处理的UUT信息</param>
        private PrecisionPressureGaugeInfo Initialize_PrecisionPressureGaugeUUT(ScanedTask scanedTask, ref PrecisionPressureGaugeInfo uutInfo, ref UUT tempUUT)
        {
            // UUT类型设置
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(100110);

            // UUT分类设置
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            // This follows the same sequence as the dial gauge initializer, using the precision
            // gauge type and that gauge's global accuracy settings.
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as PrecisionPressureGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认的服役状况
            // 量程设置 
            double lrv = scanedTask.Instrument.inputRange.lRV;
            double urv = scanedTask.Instrument.inputRange.uRV;
            string unit = UnitConversion(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            uutInfo.Range = new PressureRange(lrv, urv, unit);
                
            // 名义压力类型的设置 
            uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);

            // 示值误差考核指标的设置 
            // 2016-1-12 通过任务单数据集读取精度
            uutInfo.Accuracy = new PressureAccuracy();
            // 从UUT型号配置获取的是压力型的配置
            var defConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);
            if (defConfig.StandardType == IndustryStandardType.JJG)//如果满足校准规范的要求则使用校准级别精度的计量仪器
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }
            // 2016-7-14 四色五入精度
            double rhgAccuracy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            
            // 分辨率的设置
            // 2016-1-12 通过任务编号是任务单获取默认分辨率
            double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(urv - lrv), rhgAccuracy);
            // The resolution is not read from the scan here. It comes from the range span and the
            // rounded accuracy. For example, lrv -0.1 and urv 0.6 give a span of 0.7.
            uutInfo.Resolution = resolution;

            // 允许误差的值
            uutInfo.Accuracy.FSPercent = rhgAccuracy.RoundDouble45(7);
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();

            // 2016-3-16 将获取的精度添加到自定义精度中
            double ps;
            try
            {
                double tempAccuracy = uutInfo.Accuracy.FSPercent;
                // The tolerant lookup runs against the precision gauge's own accuracy list. A miss
                // is persisted under the PrecisionPressureGauge key.
                ps = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tempAccuracy) < 1e-5).First();
            }
            catch
            {
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add(uutInfo.Accuracy.FSPercent);
                var globalDAO = new SystemSetDAO("", "CalSettings");
                globalDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                globalDAO.Save();
            }
            return uutInfo;
        }

        /// <summary>
        /// 初始化数显压力计
        /// </summary>
        /// <param name="uutInfo">待处理的UUT对象</param>
        /// <returns>处理后的UUT对象</returns>
        private DigitalPressureGaugeInfo Initialize_DigitalUUT(ScanedTask scanedTask, ref DigitalPressureGaugeInfo uutInfo, ref UUT tempUUT)
        {
            // UUT类型设置
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(100200);

            // UUT分类设置
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            // The service condition for digital gauges is assigned at the end of this method
            // rather than here. No step in between reads it.
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as DigitalPressureGaugeInfo;

            // 量程设置 
            double lrv = scanedTask.Instrument.inputRange.lRV;
            double urv = scanedTask.Instrument.inputRange.uRV;
            string unit = UnitConversion(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            // When PressureInstrument is absent, SensorType is not assigned and keeps its prior
            // value.
            uutInfo.Range = new PressureRange(lrv, urv, unit);

            // 名义压力类型的设置 
            if (scanedTask.PressureInstrument != null)
                uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);
            // 2016-7-14 四色五入精度
            double rhgAccuracy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);

            // 分辨率的设置
            // 2016-1-12 通过任务编号是任务单获取默认分辨率
            if (scanedTask.PressureInstrument != null)
            {

                // The resolution is normalized to a power of ten. GetDataDigits yields a digit
                // count n, and Resolution becomes 10^-n, so n = 3 gives 0.001.
                int scanedResolution = DecimalDigitsRound.GetDataDigits(Math.Round(scanedTask.PressureInstrument.Resolution, 7));
                uutInfo.Resolution = Math.Pow(10, -1 * scanedResolution);

            }
            else
            {
                // Without scanned pressure data, the default resolution from the span and accuracy
                // helper is used. It is normalized to a power of ten in the same way.
                double res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(urv - lrv), rhgAccuracy);
                int resolution = DecimalDigitsRound.GetDataDigits(res);
                uutInfo.Resolution = Math.Pow(10, -1 * resolution);
            }
            // 示值误差考核指标的设置 
            // 2016-1-12 通过任务单数据集读取精度
            uutInfo.Accuracy = new PressureAccuracy();
            // 从UUT型号配置获取的是压力型的配置
            var defConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);
            // The accuracy grading is decided only after the resolution is set. Neither step
            // depends on the other.
            if (defConfig.StandardType == IndustryStandardType.JJG)//如果满足校准规范的要求则使用校准级别精度的计量仪器
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }
            uutInfo.Accuracy.FSPercent = rhgAccuracy.RoundDouble45(7); // 允许误差的值
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();
            // 2016-3-16 将获取的精度添加到自定义精度中
            {
                double ps;
                try
                {
                    double tempAccuracy = uutInfo.Accuracy.FSPercent;
                    // This checks the digital gauge's accuracy list. A miss adds the accuracy to
                    // that gauge's custom list and saves it under DigitalPressureGauge.
                    ps = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tempAccuracy) < 1e-5).First();
                }
                catch
                {
                    GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add(uutInfo.Accuracy.FSPercent);
                    var globalDAO = new SystemSetDAO("", "CalSettings");
                    globalDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                    globalDAO.Save();
                }
            }

            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认的服役状况

            return uutInfo;
        }

        /// <summary>
        /// 初始化压力/差压变送器
        /// </summary>
        /// <param name="scanedTask">扫码到的任务</param>
        /// <param name="uutInfo">UUT对象</param>
        private PressureTransmitterInfo Initialize_TransmitterUUT(ScanedTask scanedTask, ref PressureTransmitterInfo uutInfo, ref UUT tempUUT)
        {
            // UUT类型设置
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(100300);

            // UUT分类设置
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);


            // Transmitters get their type, base info and service condition first, like the gauges.
            // The remaining properties are then filled from the input and output range data.
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as PressureTransmitterInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//默认的服役状况
            // 量程设置 
            double lrv = scanedTask.Instrument.inputRange.lRV;
            double urv = scanedTask.Instrument.inputRange.uRV;
            string unit = UnitConversion(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
            uutInfo.Range = new PressureRange(lrv, urv, unit);

            // 2016-7-7 UUT传递函数类型的转换
            uutInfo.TransferFunction = ConvertTransferFunction(scanedTask.Instrument.Transformation);

            // 名义压力类型的设置 
            if (scanedTask.PressureInstrument != null)
                uutInfo.SensorType = SetUUTPressureSensorType(scanedTask.PressureInstrument.pressureType);

            // 示值误差考核指标的设置 
            // 2016-1-12 通过任务单数据集读取精度
            uutInfo.Accuracy = new PressureAccuracy();
            // 从UUT型号配置获取的是压力型的配置
            var defConfig = UUTProfileDAO.GetDefaultUUTProfile(uutInfo.UUTType);
            if (defConfig.StandardType == IndustryStandardType.JJG)//如果满足校准规范的要求则使用校准级别精度的计量仪器
                uutInfo.Accuracy.Type = AccuracyType.VerificationLevel;
            else
            {
                uutInfo.Accuracy.Type = AccuracyType.FullSpan;
            }
            // 2016-7-14 四色五入精度
            double rhgAccuracy = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);

            uutInfo.Accuracy.FSPercent = rhgAccuracy.RoundDouble45(7); // 允许误差的值
            uutInfo.AccuracyStr = uutInfo.Accuracy.ToString();

            // 2016-3-16 将获取的精度添加到自定义精度中
            double ps;
            try
            {
                double tempAccuracy = uutInfo.Accuracy.FSPercent;
                // A miss in the transmitter's accuracy list is persisted under the
                // TransmitterPressureGauge key.
                ps = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - tempAccuracy) < 1e-5).First();
            }
            catch
            {
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add(uutInfo.Accuracy.FSPercent);
                var globalDAO = new SystemSetDAO("", "CalSettings");
                globalDAO.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                globalDAO.Save();
            }

            // The default variant is the plain pressure transmitter, taken from the type's
            // sub-type list. FirstOrDefault leaves TransmitterType null if that variant is
            // missing.
            uutInfo.TransmitterType =
                   uutInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == (int)TransmitterVariant.JustPressureTransmitter).FirstOrDefault();
            // 分辨率的设置
            // 2016-1-12 通过任务编号是任务单获取默认分辨率
            if (scanedTask.PressureInstrument != null)
            {
                // The resolution is set before the HART branch so that the Percent case below can
                // override it.
                var scanedResolution = DecimalDigitsRound.GetDataDigits(Math.Round(scanedTask.PressureInstrument.Resolution, 7));
                uutInfo.Resolution = Math.Pow(10, -1 * scanedResolution);
            }
            else
            {
                double res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(urv - lrv), rhgAccuracy);
                int resolution = DecimalDigitsRound.GetDataDigits(res);
                uutInfo.Resolution = Math.Pow(10, -1 * resolution);
            }



            // HART instruments switch to the HART variant and choose which value is read. Non-HART
            // instruments get an electrical output signal instead.
            if (scanedTask.Instrument.isHart)
            {
                uutInfo.TransmitterType =
                    uutInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == (int)TransmitterVariant.HARTTransmitter).FirstOrDefault();
                // hartMainValue maps 0 to PV, 1 to AO, 2 to Percent and 3 to LOOP. Any other value
                // leaves HARTProcessItem unchanged.
                switch (scanedTask.Instrument.hartMainValue)
                {
                    case 0:
                        uutInfo.HARTProcessItem = DomainModel.HART.PV;
                        break;
                    case 1:
                        uutInfo.HARTProcessItem = DomainModel.HART.AO;
                        break;
                    case 2:
                        uutInfo.HARTProcessItem = DomainModel.HART.Percent;
                        // Percent readings use a fixed resolution of 1/10^3 = 0.001, replacing the
                        // one derived from the scan or the span.
                        uutInfo.Resolution = (1/Math.Pow(10, 3)).RoundDouble45(7);
                        break;
                    case 3:
                        uutInfo.HARTProcessItem = DomainModel.HART.LOOP;
                        break;
                }
            }
            else
            {
                // The output range comes from outputRange. Its unit is parsed without
                // UnitConversion, so the signal keeps the task's own unit.
                double lrvO = scanedTask.Instrument.outputRange.lRV;
                double urvO = scanedTask.Instrument.outputRange.uRV;
                string unitO = Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
                uutInfo.OutputSignal = new Signal();
                uutInfo.OutputSignal.Type = SignalType.ElectricSignal;
                uutInfo.OutputSignal.LRV = lrvO;
                uutInfo.OutputSignal.URV = urvO;
                uutInfo.OutputSignal.Unit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            }

            return uutInfo;
        }
        #endregion

        #endregion

    }
}
