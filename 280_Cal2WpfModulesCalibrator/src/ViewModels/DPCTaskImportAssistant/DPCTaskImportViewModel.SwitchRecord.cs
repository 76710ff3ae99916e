/*
 * Fills a calibration record for a pressure switch from a scanned DPC task and returns it. It sets
 * the unit's type, customer and identity first, then range and accuracy, then the default profile
 * and its calibration items. The default profile's StandardType then picks the accuracy type and
 * the business type. If the accuracy percent is not already in the pressure-switch list in
 * GlobalParam, it is added to that shared list and saved to the CalSettings store. The record
 * number, calibration interval, dates and industry norms are filled in last.
 */
using System;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration;
using Selbera.Comm.Data;
using Microsoft.Win32;
using Selbera.Comm.Data.DPC;
using System.Collections.ObjectModel;
using Selbera.Comm.Data.PCB;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.TAU;
using Selbera.Comm.Devices.DPC2;
using Cal2.Core;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant {
    using SwitchTripType = Selbera.Comm.Data.DPC.SwitchTripType;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Works on the record passed in and returns it. The reference may be replaced by
        /// phaseUUTCustomer and GetUUTDetailInfo, so callers must use the returned value.
        /// </summary>
        private CalibrationRecord CommonP_SwitchRecord(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo();
            // FirstOrDefault leaves UUTType null when no entry in P_uutTypeList has this ID, and
            // that null then reaches GetDefaultUUTProfile below.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName= scanedTask.TaskCalInfo.UUTName;
            calibrationRecord=phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            Cal2.DomainModel.UUT currentuut=null;
            // When IsNotMatchUUT is set, only the factory number is copied from the task.
            // Otherwise GetUUTDetailInfo fills the unit details and sets currentuut through ref. A
            // non-null currentuut later decides where the calibration interval comes from.
            if(IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
               calibrationRecord= GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID,ref currentuut);
            }
            // The task holds its input limits as float. They are converted once here and reused
            // for both the range and the resolution lookup.
            var argd = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            var argmax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Range = new PressureRange(argd, argmax, scanedTask.TaskCalInfo.UUTInputUnit);
            ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).SensorType = PressureSensorType.G;
            // The profile is chosen from UUTType, so UUTType must be set before this line. Its
            // StandardType drives both the accuracy type and the business type further down.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Init and LoadCalibrationItemsSetting each get a one-item collection holding this
            // profile, so only its CalibrationItemList is prepared before it is copied into the
            // record.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
             ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy = new PressureAccuracy();
             // JJG profiles get a verification-level accuracy and all others a full-span accuracy.
             // The FSPercent set after this is UUTFSError divided by the input span, times 100,
             // rounded to 7 digits. For example, an error of 0.4 over a range of 0 to 40 gives 1.
             if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
             {
                 ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
             }
             else
             {
                 ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
             }
            ((Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo)(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45( scanedTask.TaskCalInfo.UUTFSError / (scanedTask.TaskCalInfo.UUTInputMax - scanedTask.TaskCalInfo.UUTInputMin) * 100,7);
             (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).AccuracyStr = ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.ToString();
            // First throws when no entry in AccuracyList lies within 0.00001 of FSPercent, and
            // that exception is what sends control into the catch. A value that matches is left as
            // it is.
            try
            {
                var fsp = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch
            {
                // The new percent is appended to the shared in-memory CustomAccuracyList. The
                // whole list is then written back as one value joined with ":" and saved.
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add(((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Accuracy.FSPercent);
                var systemSet = new SystemSetDAO(string.Empty, "CalSettings");
                systemSet.SetValue(string.Empty, "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                systemSet.Save();
            }
            // The lookup uses the absolute span and the raw full-scale error, not the percent. For
            // example, a range of 0 to 40 with an error of 0.4 passes 40 and 0.4. The lines after
            // this set the default service condition and mark both set point and differential gap
            // as unregulated. A High trip type from the task maps to High and any other value maps
            // to Low.
            var defaultResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(argmax-argd), scanedTask.TaskCalInfo.UUTFSError);
            ((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo) as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Resolution = defaultResolution;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
  (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
  (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo).TripType = scanedTask.TaskCalInfo.TaskSpecialOption.Special_SwitchOpt.SwitchTripType == SwitchTripType.High ? PressureSwitchTripType.High : PressureSwitchTripType.Low;
            // If SetRecordNo leaves the number empty, it falls back to RecordNoPrefix followed by
            // the unit name.
            this.SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
             // The matched unit's interval is used only when both its value and date type are
             // present. Otherwise the interval is looked up from the unit info, and a null result
             // leaves the interval unset.
             if(currentuut!=null&& currentuut.CalInterval!=null && currentuut.CalIntervalDateType!=null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue =(int?)currentuut.CalInterval;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = (int?)currentuut.CalIntervalDateType;
            }
            else
            {
                var result = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (result != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = result.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = result.DateType.ID;
                }
            }
            
           // The available interval types are attached whichever way the interval was found.
           calibrationRecord.CalibrationInfo.CalIntervalTypes=CalibrationIntervalDateType.GetData();
            try
            {
                // DateTime.Parse throws on text it cannot read. The exception is logged and
                // CalibrationDate keeps its earlier value, which the due-date step below then
                // uses.
                calibrationRecord.CalibrationInfo.CalibrationDate=DateTime.Parse(scanedTask.TaskUpdateTime);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
             // A due date is computed only when an interval value exists; with no interval,
             // DueDate is left as it was.
             if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                 calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                      calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                     calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
              // The first norm supplies the code and name, and every norm is copied into a new
              // serializable list. A null or empty norm collection leaves all three fields
              // untouched.
              if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var serializableNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableNorm);
                }
            }
              // A JJG profile means verification, and its JJGCalibrationMode follows the global
              // IsCalibrationMode setting. Any other standard means calibration, with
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
            return calibrationRecord;
        }
    }

  
}
