/*
 * Fills a calibration record passed in by the caller with a pressure transmitter's details from an
 * HPCTask device description and one test result, then returns that same record. The steps run in
 * a fixed order: the device identity, the range and sensor type, the default profile and
 * calibration items, the accuracy, the record number, the transmitter type with its HART item or
 * output signal, the interval, the norms and the business mode, and finally the set points and
 * test data. It reads and sometimes changes the shared GlobalParam.Instance settings. An accuracy
 * not yet known there is also saved to the settings store.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;


using Cal2.Util;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.BaseData.Views;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.HPCTask;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPCTask任务文件的导入
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        private CalibrationRecord CommonTransmitterRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureTransmitter taskCommonInfo, DITestResultInfo TestInfo)
        {
            // A new PressureTransmitterInfo replaces whatever UUTInfo held, and every later cast
            // to PressureTransmitterInfo in this method depends on this assignment.
            calibrationRecord.UUTInfo = new PressureTransmitterInfo();
            // Takes the first loaded UUT type whose ID is 100300, or null if the list has none.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100300).FirstOrDefault();

            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;

            // The task's Id becomes the UUT ID, formatted with the "N" format string.
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            // When IsNotSearchUUT is true the serial number is used directly as the factory
            // number. Otherwise the serial number goes to GetUUTDetailInfo to fill the record.
            if (IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            }
            else
            { 
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN); 
            }

            

            // Lower and upper range values come from the task's input info and are converted
            // through floatToDouble. They form the range in the input unit's name.
            double min = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double max = floatToDouble(taskCommonInfo.InputInfo.URV);
            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Range = new PressureRange(min, max, taskCommonInfo.InputInfo.Unit.Name);
            // Absolute, Differential and Gauge map to sensor types A, D and G. Any other pressure
            // type leaves SensorType unchanged.
            switch(taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    ((PressureTransmitterInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    ((PressureTransmitterInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    ((PressureTransmitterInfo)calibrationRecord.UUTInfo).SensorType = PressureSensorType.G;
                    break;
            }

            // The default profile for the chosen UUT type is prepared through the two helpers,
            // each given a one-element collection. CalibrationItemConfig is taken only after both
            // calls, so it gets the item list they prepared.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;


            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy = new PressureAccuracy();
            // JJG standards express accuracy as a verification level, and every other standard as
            // full span.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy.Type = AccuracyType.FullSpan;

            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyFS, 7);
            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).AccuracyStr = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy.ToString();

            // First throws when no value in the global AccuracyList lies within 0.00001 of
            // FSPercent. For example, 0.25 against a list holding 0.25 matches and nothing else
            // happens. Without a match, the catch appends the value to CustomAccuracyList and
            // saves the whole list as one ":"-joined string under CustomAccuracyList in
            // CalSettings.
            try
            {

                double s = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch
            {
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add(((PressureTransmitterInfo)calibrationRecord.UUTInfo).Accuracy.FSPercent);

                SystemSetDAO setDAO = new SystemSetDAO("", "CalSettings");
                setDAO.SetValue("", "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray(), ":"));
                setDAO.Save();
            }

            // With the plugin record-number option off, the record number is P06Prefix plus the
            // next UUT serial number for this classification and type. If the DAO returns no
            // serial number, the device name follows the prefix instead. With the option on, the
            // plugin helper supplies the whole number.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (serialNumber != null)
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }

            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).TransmitterType = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();

            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Resolution = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);

            // Pressure transmitters switch to sub-type 10030020 and get a HART process item from
            // the task's process type. Other transmitter types instead get an electric output
            // signal built from the task's output range and unit.
            if (taskCommonInfo.TransmitterType == TransmitterTypes.PressureTransmitter)
            {
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).TransmitterType = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                switch (taskCommonInfo.TransmitterProcessType)
                { 
                    case TransmitterProcessTypes.AO:
                        ((PressureTransmitterInfo)calibrationRecord.UUTInfo).HARTProcessItem = DomainModel.HART.AO;
                        break;
                    // Percent readings use a fixed resolution of 1/10^3 = 0.001, which rounding to
                    // 7 digits leaves unchanged.
                    case TransmitterProcessTypes.Percent:
                        ((PressureTransmitterInfo)calibrationRecord.UUTInfo).HARTProcessItem = DomainModel.HART.Percent;
                        ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Resolution = DecimalDigitsRound.RoundDouble45((double)1 / Math.Pow(10,3), 7);
                        break;
                    case TransmitterProcessTypes.PV:
                        ((PressureTransmitterInfo)calibrationRecord.UUTInfo).HARTProcessItem = DomainModel.HART.PV;
                        // For PV, the Standard and UUT result types both reset resolution to the
                        // input resolution rounded to 7 digits.
                        switch (TestInfo.ResultType)
                        {
                            case TaskResultTypes.Standard:
                                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Resolution = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);
                                break;
                            case TaskResultTypes.UUT:
                                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Resolution = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);
                                break;
                        }
                        break;
                    case TransmitterProcessTypes.LOOP:
                        ((PressureTransmitterInfo)calibrationRecord.UUTInfo).HARTProcessItem = DomainModel.HART.LOOP;
                        break;
                }
            }
            else
            {
                double outLRV = floatToDouble(taskCommonInfo.OutputInfo.LRV);
                double outURV = floatToDouble(taskCommonInfo.OutputInfo.URV);
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal = new Signal();
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type = SignalType.ElectricSignal;
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.LRV = outLRV;
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.URV = outURV;
                ((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Unit = taskCommonInfo.OutputInfo.Unit.Name;
            }
            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).TransferFunction = taskCommonInfo.XferFunType == XferFunTypes.Linear ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
            ((PressureTransmitterInfo)calibrationRecord.UUTInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;



            // The interval value and date type come from the global pressure transmitter settings.
            // Together with the calibration date, they give the due date further down.
            calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureTransmitter.CalIntervalValue;
            calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureTransmitter.CalIntervalDateTypeID;
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            // The first norm supplies the code and name shown on the record. Each norm in the
            // profile is also copied into a new serializable list. With no norms, these fields are
            // left as they were.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var serIndustryNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(serIndustryNorm);

                }

            }

            // JJG profiles become verification records, and their calibration mode follows the
            // global IsCalibrationMode flag. All other standards become calibration records with
            // the mode always true.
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

            // The same initialization and item loading run again on the same configuration, and
            // CalibrationItemConfig is reassigned from its item list.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;


            // The set-point profile shares the transmitter's range object and gets one point per
            // test calibration point.
            PressureCalibrationProfile calibrationPoint = new PressureCalibrationProfile();

            calibrationPoint.Range = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).Range;
            calibrationPoint.SetPointNumber = TestInfo.CalPoints.Length;
            calibrationPoint.Points = new ObservableCollection<CalibrationPointInfo>();


            // Each point's value passes through floatToDouble, and sequence numbers start at 1.
            // For example, five test points give SetPointNumber 5 and sequence numbers 1 to 5.
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                double temp = floatToDouble(TestInfo.CalPoints[i]);
                CalibrationPointInfo point = new CalibrationPointInfo(temp);
                point.SequenceNumber = i + 1;
                calibrationPoint.Points.Add(point);
            }
            // The test's repeat count sets how many cycles run over the points.
            calibrationPoint.Cycles = TestInfo.Repeats;

            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;


            // The due date is computed from the test's execution time and the interval value and
            // type set above, so those must already be assigned.
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);


            // Temperature and humidity are stored as the text form of the test's values.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            // As-found and as-left data are built as two separate objects from the same UUT info
            // and the same profile instance, using the global digital pressure gauge accuracy.
            calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, calibrationPoint, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, calibrationPoint, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            return calibrationRecord;
        }

    }
}
