/*
 * Builds a pressure-transmitter calibration record from a scanned DPC task (Task22X) by filling
 * the given CalibrationRecord step by step. It sets the UUT type, name, customer and identity,
 * then the input range and the default UUT profile with its calibration items. Next come accuracy,
 * record number, resolution, output signal or HART process item, calibration interval, dates,
 * norms and business type. It ends by building a calibration-point profile and the as-found and
 * as-left test data. It reads and writes the shared GlobalParam.Instance, and when the accuracy is
 * not in the global list it also persists a custom accuracy to the CalSettings store.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Concurrent;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Common;
using System.Windows.Threading;
using Selbera.Comm.Data.DPC;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        private CalibrationRecord CommonTransmitterRecord(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            calibrationRecord.UUTInfo = new PressureTransmitterInfo();
            // Picks the UUT type whose ID matches from P_uutTypeList, or null if none matches;
            // later steps read UUTType.SubUUTTypeList and pass UUTType to the profile lookup, so a
            // matching entry is a precondition.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100300).FirstOrDefault();

            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // phaseUUTCustomer returns the record it works on, so the result is reassigned here
            // and the following steps use whatever instance it hands back.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);

            UUT uutTmp = null;
            // When IsNotMatchUUT is set, only the factory number is copied from the task and
            // uutTmp stays null, so the interval later comes from CalibratingPeriodDAO; otherwise
            // GetUUTDetailInfo fills details and returns the stored UUT through the ref parameter.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uutTmp);
            }

            #region 通用变送器量程
            // Input range bounds come from the task's float fields; pressureMin and pressureMax
            // are reused below for the resolution span.
            double pressureMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double pressureMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range = new PressureRange(pressureMin, pressureMax, scanedTask.TaskCalInfo.UUTInputUnit);
            #endregion
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).SensorType = PressureSensorType.G;
            // The default profile must be loaded, initialised and given its item settings, in that
            // order, before its CalibrationItemList is copied into the record.
            calibrationRecord.UUTConfiguration = DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration});
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration}, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
            // A JJG profile gets verification-level accuracy and any other standard gets
            // full-span; the percentage is rounded to 7 decimals, and AccuracyStr is built only
            // after both type and percent are set.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)scanedTask.TaskCalInfo.UUTFSError, 7);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();

            #region 根据记录. 如果设备的全局参数里无该精度, 则改为自定义精度
            double acc;
            try
            {
#pragma warning disable 219 // 已赋值但从未使用过它的值(warning CS0219)
                // First throws when no global accuracy lies within 0.00001 of FSPercent, and that
                // exception is what drives the catch; for example 0.25 found in the list leaves
                // settings unchanged, while 0.075 absent goes to the custom list.
                acc = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();
#pragma warning restore 219
            }
            catch
            {
                // The catch handles any exception from the lookup; the unmatched percentage is
                // appended to the in-memory custom list.
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent);

                SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
                // The whole custom list is saved as one colon-joined string under CalSettings, so
                // the stored value mirrors the in-memory list after the append.
                dao.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                dao.Save();
            }
            #endregion

            SetRecordNo(calibrationRecord);
            #region UUTInfo
            // A number already set by SetRecordNo is kept; only an empty one falls back to
            // RecordNoPrefix followed by the UUT name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            #endregion

            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();

            // Resolution is derived from the absolute span and the FS error, so a range of -100 to
            // 100 passes a span of 200 whatever the order of min and max.
            double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(pressureMax - pressureMin), scanedTask.TaskCalInfo.UUTFSError);
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = resolution;

            // outputMin and outputMax are only assigned in the analog branch below.
            double outputMin;
            double outputMax;
            // Disabled, pulse, frequency and CJC outputs are handled as HART devices: the subtype
            // changes, no OutputSignal is created, and the process value selects the HART item.
            if (scanedTask.UUTOutputAppNumber == AppMEANumber.DISABLED
                || scanedTask.UUTOutputAppNumber == AppMEANumber.Pulse
                || scanedTask.UUTOutputAppNumber == AppMEANumber.Hz
                || scanedTask.UUTOutputAppNumber == AppMEANumber.CJC)
            {
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                // A HartProcessValue not listed here leaves HARTProcessItem unset.
                switch (scanedTask.TaskCalInfo.TaskSpecialOption.HartProcessValue)
                {
                    case Selbera.Comm.Data.DPC.HARTProcess.AO:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.AO;
                        break;
                    case Selbera.Comm.Data.DPC.HARTProcess.Percent:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.Percent;
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1d / Math.Pow(10, 3), 7);
                        break;
                    case Selbera.Comm.Data.DPC.HARTProcess.PV:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.PV;
                        break;
                    case Selbera.Comm.Data.DPC.HARTProcess.LoopCurrent:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.LOOP;
                        break;
                }
            }
            else
            {
                // Analog outputs get an electric signal whose LRV and URV come from the task's
                // output bounds and unit.
                outputMin = floatToDouble(scanedTask.TaskCalInfo.UUTOutputMin);
                outputMax = floatToDouble(scanedTask.TaskCalInfo.UUTOutputMax);
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal();
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type = SignalType.ElectricSignal;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV = outputMin;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV = outputMax;
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = scanedTask.TaskCalInfo.UUTOutputUnit;
            }
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear ? Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.Square;
            (calibrationRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;


            #region 检定校准间隔
            // The stored UUT interval is used only when both the value and its date type exist;
            // otherwise the period definition for this UUT info is looked up.
            if (uutTmp != null && uutTmp.CalInterval != null && uutTmp.CalIntervalDateType != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = uutTmp.CalInterval == null ? (int?)null : (int)uutTmp.CalInterval.GetValueOrDefault();
                calibrationRecord.CalibrationInfo.CalIntervalDateType = uutTmp.CalIntervalDateType == null ? (int?)null : (int)uutTmp.CalIntervalDateType.GetValueOrDefault();
            }
            else
            {
                CalibratingPeriodDefinition calDefine = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                // With no period definition, the interval fields keep whatever value they already
                // had.
                if (calDefine != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calDefine.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calDefine.DateType.ID;
                }
            }
            // The list of interval types is loaded whichever interval source was used.
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            #endregion

            try
            {
                // DateTime.Parse follows the current culture; a parse failure is logged and the
                // import goes on.
                calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(scanedTask.TaskUpdateTime);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            // DueDate is left unset if neither the UUT nor the period definition supplied
            // an interval, and CalibrationDate keeps its prior value when TaskUpdateTime fails to
            // parse.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            //检定/校准规范
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm supplies the record's code and name, and every norm is copied
                // into the serializable list; with no norms these fields are left untouched.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm snorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(snorm);
                }
            } 
            
            
            // JJG profiles become verification with JJGCalibrationMode following the global
            // IsCalibrationMode; other standards become calibration with the mode forced to true.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
                //如果是检定 计量性标志 将默认使用/原来的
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
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }

            // The same init, load and copy sequence as earlier runs again, and
            // CalibrationItemConfig is reassigned to the list it leaves on the configuration.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration});
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration}, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile calProfile = new Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile();
            // The profile shares the same Range object as the UUT info rather than a separate one.
            calProfile.Range = (calibrationRecord.UUTInfo as PressureTransmitterInfo).Range;
            calProfile.SetPointNumber = scanedTask.TaskCalInfo.TaskCalPoints;
            calProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            // Reads the first TaskCalPoints entries of TaskCalPointList, so the list must hold at
            // least that many; each value is rounded to 7 decimals and numbered from 1, for
            // example 3 points get sequence numbers 1, 2 and 3.
            for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPoints; i++)
            {
                CalibrationPointInfo cpInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45((double)scanedTask.TaskCalInfo.TaskCalPointList[i], 7));
                cpInfo.SequenceNumber = i + 1;
                calProfile.Points.Add(cpInfo);
            }

            // One cycle per calibration point.
            calProfile.Cycles = 1;

            // As-found and as-left are separate test-data objects built from the same UUT info,
            // the same profile instance and the global transmitter accuracy settings.
            calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, calProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, calProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);

            // Returns the record as last reassigned by the helper calls above.
            return calibrationRecord;
        }
    }
}
