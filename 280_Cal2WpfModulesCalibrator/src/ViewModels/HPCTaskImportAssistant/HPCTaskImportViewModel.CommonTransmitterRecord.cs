/*
 * Builds a pressure-transmitter calibration record from an imported task's device description and
 * test result, filling the passed record in place and returning it. Data flows from the task into
 * the UUT info (identity, range, sensor type, accuracy, output signal), then into the default UUT
 * profile, which decides accuracy type, business type and calibration items, and finally into a
 * new point profile and the as-found and as-left test data. The method reads and writes shared
 * state: the uutTypeList field, the IsNotSearchUUT and RecordNoPrefix members, and
 * GlobalParam.Instance accuracy settings, which may be persisted to settings storage. Order
 * matters: UUTType must be set before the default profile is fetched, the profile before accuracy
 * and business type, and the calibration interval before the due date.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 共用方法
        //变送器公共属性
        private CalibrationRecord CommonTransmitterRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureTransmitter taskCommonInfo, DITestResultInfo TestInfo)
        {
            // UUTInfo is replaced with a fresh PressureTransmitterInfo, so any UUT info already on
            // the record is discarded and every later cast to PressureTransmitterInfo in this
            // method yields this object.
            calibrationRecord.UUTInfo = new PressureTransmitterInfo();
            // UUTType is read later to fetch the default UUT profile and to pick the transmitter
            // sub-types, so it has to be set before those steps.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_TRANSMITTER).FirstOrDefault();//压力变送器
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);//压力
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            // uut stays null when UUT lookup is off, and a null uut makes the calibration interval
            // come from CalibratingPeriodDAO further down.
            UUT uut = null;
            // When UUT lookup is off only the serial number is copied; otherwise GetUUTDetailInfo
            // fills the details and returns the stored UUT used later for the calibration
            // interval.
            if (IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            }
            else
            {
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN, ref uut);
            }
            calibrationRecord.UUTInfo.InstallLocation = taskCommonInfo.Location;

            //量程
            double lrv = floatToDouble(taskCommonInfo.InputInfo.LRV);
            // Both range ends go through floatToDouble, and the unit name is passed through
            // unchanged; this Range object is later reused as the calibration point profile's
            // range.
            double urv = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range = new PressureRange(lrv, urv, taskCommonInfo.InputInfo.Unit.Name);
            // Pressure types other than absolute, differential and gauge leave SensorType unset.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;
                    break;
            }
            // The default profile is chosen by UUTType; its StandardType drives both the accuracy
            // type and the business type below.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Init and LoadCalibrationItemsSetting each take a one-element collection holding only
            // this profile. The same three-step sequence runs again at 216, so
            // CalibrationItemConfig ends up with whatever the second run leaves in
            // CalibrationItemList.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
            // JJG profiles express accuracy as a verification level; any other standard uses
            // percent of full span.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();
            try
            {
                // First() throws when no configured accuracy lies within 1e-5 of the device's FS
                // percent, and that exception is the signal used to register the value as a custom
                // accuracy.
                double value = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 1e-5).First();
            }
            catch
            {
                // Unmatched accuracy values are appended to the custom list and persisted, so
                // later imports of the same accuracy find it and skip this write.
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);
                // The whole custom list, including the value just added, is passed to JoinWithIC
                // with ':' and stored under CustomAccuracyList / TransmitterPressureGauge in the
                // CalSettings section; Save writes it out.
                SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
                dao.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                dao.Save();
            }

            // Record number is assigned after the UUT info and configuration are set.
            SetRecordNo(calibrationRecord);

            // SetRecordNo may leave the record number empty; prefix plus device name is the
            // fallback.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = this.RecordNoPrefix + taskCommonInfo.DeviceName;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).SubUUTType = (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1.0 / Math.Pow(10, taskCommonInfo.OutputInfo.Decimals), 7);
            // Default resolution is one step of the output's last decimal, e.g. Decimals 2 gives
            // 0.01, rounded to 7 places to drop floating-point noise.
            double outputLRV;
            double outputURV;
            // For HART the output is a digital process value, so no electric OutputSignal range is
            // built and outputLRV/outputURV stay unassigned on this branch.
            if (taskCommonInfo.TransmitterType == TransmitterTypes.HART)
            {
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                // Process types not listed here leave HARTProcessItem unset and keep the
                // decimals-based resolution.
                switch (taskCommonInfo.TransmitterProcessType)
                {
                    case TransmitterProcessTypes.AO:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.AO;
                        break;
                    // Percent output gets a fixed resolution of 0.001, ignoring the output
                    // decimals from the task.
                    case TransmitterProcessTypes.Percent:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.Percent;
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1.0 / Math.Pow(10, 3), 7);
                        break;
                    case TransmitterProcessTypes.PV:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.PV;
                        // Absolute and Relative both recompute the same decimals-based resolution
                        // as the default, for example Decimals 3 gives 0.001. Any other result
                        // type keeps the value already set.
                        switch (TestInfo.ResultType)
                        {
                            case TaskResultTypes.Absolute:
                                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1.0 / Math.Pow(10, taskCommonInfo.OutputInfo.Decimals), 7);
                                break;
                            case TaskResultTypes.Relative:
                                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1.0 / Math.Pow(10, taskCommonInfo.OutputInfo.Decimals), 7);
                                break;
                        }
                        break;
                    // LOOP only sets the process item; resolution stays at the decimals-based
                    // default.
                    case TransmitterProcessTypes.LOOP:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP;
                        break;
                }
            }
            else
            {
                // For non-HART outputs the output range is converted in the same way as the input
                // range and wrapped in an electric Signal carrying the task's output unit.
                outputLRV = floatToDouble(taskCommonInfo.OutputInfo.LRV);
                outputURV = floatToDouble(taskCommonInfo.OutputInfo.URV);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal();
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type = SignalType.ElectricSignal;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV = outputLRV;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV = outputURV;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = taskCommonInfo.OutputInfo.Unit.Name;
            }

            (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyValue = 24;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = taskCommonInfo.XferFunType == XferFunTypes.Linear ? TransferFunction.Linear : TransferFunction.SquareRoot;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //校准间隔、备注
            if (uut != null && uut.CalInterval != null && uut.CalIntervalDateType != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = uut.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uut.CalIntervalDateType;
            }
            else
            {
                CalibratingPeriodDefinition period = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (period != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = period.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = period.DateType.ID;
                }
            }
            // The full list of interval date types is attached for selection, whichever branch
            // supplied the interval.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            //默认采用配置中的第一个分级对应的标准
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                // Every norm in the profile is copied into a SerializableIndustryNorm list, and
                // the first one becomes the default selection.
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var standard in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm norm = new SerializableIndustryNorm(standard);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(norm);
                }
            }

            //计量和检定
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

            //校准项目
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            //校准点信息
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            // The point profile is built fresh here rather than taken from the UUT configuration,
            // and it shares the UUT's Range object.
            profile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;
            // Point count and cycles come from the task, not from the default profile.
            profile.SetPointNumber = TestInfo.CalPoints.Length;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // Points are numbered from 1 in the order the task lists them.
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                // Example: CalPoints [0, 50, 100] gives SetPointNumber 3 and points numbered 1, 2,
                // 3 at 0.0, 50.0 and 100.0.
                double d = floatToDouble(TestInfo.CalPoints[i]);
                CalibrationPointInfo point = new CalibrationPointInfo(d);
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);
            }
            // Cycles is the task's repeat count, so each point is measured that many times.
            profile.Cycles = TestInfo.Repeats;

            //日期
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // Received date is taken as one day before execution because the task carries no
            // receipt date.
            calibrationRecord.CalibrationInfo.ReceivedDate = TestInfo.ExecuteDateTime.AddDays(-1);
            // VerificationDate is cleared on import.
            calibrationRecord.CalibrationInfo.VerificationDate = null;
            // The due date is computed only when the UUT or CalibratingPeriodDAO supplied an
            // interval.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text via ToString; only temperature gets a
            // unit, taken from the ambient default, and humidity gets none.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            //数据和报告
            calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            // The returned record is the same instance that was passed in, now fully populated.
            return calibrationRecord;
        }
        #endregion
    }
}
