/*
 * Turns one imported I/P converter task and its test result into a ready calibration record,
 * filling the record passed in rather than a new one. It first writes the device's input and
 * output signals, sensor type and accuracy into a fresh UUT info object. It then loads the default
 * UUT profile with its calibration items, because the accuracy type and the business type both
 * depend on that profile. Next come record number, interval, norms, dates and ambient values.
 * Last, a point profile built from the test's set points seeds both the as-found and as-left test
 * data. Along the way it reads and can change the shared GlobalParam instance and the saved
 * settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region Private Method


        /// <summary>
        /// Needs calibrationRecord.CalibrationInfo and both InputInfo and OutputInfo of the task to
        /// be non-null, since they are read without checks; the same record instance is changed in
        /// place and returned.
        /// </summary>
        private CalibrationRecord CommonIPConverterRecord(CalibrationRecord calibrationRecord, Selbera.Comm.Devices.HPCTask.DIInstrumentIPConverter taskCommonInfo, Selbera.Comm.Devices.HPCTask.DITestResultInfo TestInfo)
        {
            // Replaces any UUT info the record had; each later cast to IPConvertersInfo works only
            // because this line creates that type.
            calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo();
            // FirstOrDefault leaves UUTType null when uutTypeList has no I/P converter entry, and
            // that null then reaches GetDefaultUUTProfile below.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            // The task holds its range limits as floats; they go through floatToDouble before they
            // become the electric input signal's lower and upper values.
            double lrv = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double urv = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal = new Cal2.DomainModel.Signal();
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.LRV = lrv;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.URV = urv;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.Unit = taskCommonInfo.InputInfo.Unit.Name;
            // The output limits feed two separate PressureRange objects with equal values, one as
            // OutputSignal and one as Range.
            double lrv2 = floatToDouble(taskCommonInfo.OutputInfo.LRV);
            double urv2 = floatToDouble(taskCommonInfo.OutputInfo.URV);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).OutputSignal = new Cal2.MetrologyBase.PressureRange(lrv2, urv2, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Range = new Cal2.MetrologyBase.PressureRange(lrv2, urv2, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.OutputInfo.Resolution, 7);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).TransferFunction = taskCommonInfo.XferFunType == Selbera.Comm.Devices.HPCTask.XferFunTypes.Linear ? Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.SquareRoot;
            // Only the three listed pressure types set SensorType; any other value leaves it as
            // the new IPConvertersInfo had it.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case Selbera.Comm.Data.Common.PressureType.Absolute:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.A;
                    break;
                case Selbera.Comm.Data.Common.PressureType.Differential:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.D;
                    break;
                case Selbera.Comm.Data.Common.PressureType.Gauge:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.G;
                    break;
            }
            // The default profile is looked up by UUT type, so it must come after the type is set;
            // later steps read its StandardType, IndustryNorms and CalibrationItemList.
            calibrationRecord.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Init and the settings load each get a new one-element collection around the same
            // configuration object, so both act on calibrationRecord.UUTConfiguration; items are
            // set up first, then saved settings are applied over them.
            Cal2.DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            Cal2.DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<DomainModel.TestConfiguration.UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            // The item list is read only after both calls above, so the record gets items that
            // already carry the loaded settings.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy = new MetrologyBase.PressureAccuracy();
            // JJG profiles state accuracy as a verification level and all other standards as full
            // span; FSPercent is set the same way in both cases.
            if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.FullSpan;

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).AccuracyStr = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.ToString();
            // The lookup acts as a membership test: First throws when no known grade lies within
            // 0.00001 of FSPercent, and the catch handles that as a new custom grade. For example,
            // 0.5 matches a listed 0.500001, but 0.35 with no entry near it lands in the catch.
            try
            {
                var accuracyGradeNo = DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch
            {
                // The value is added to the in-memory custom list with no check for an existing
                // entry, so later tasks in this run see it among the custom grades.
                DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.FSPercent);
                Cal2.DataAccess.DataClass.SystemSetDAO systemSetDAO = new Cal2.DataAccess.DataClass.SystemSetDAO("", "CalSettings");
                // The whole custom list is written as one string joined with ":" under the
                // IPConverters key of the CustomAccuracyList setting, and Save then stores it.
                systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                systemSetDAO.Save();
            }
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            // When SetRecordNo leaves no number, the fallback is P06Prefix followed by the device
            // name, so a device named PT-01 gets P06Prefix + "PT-01".
            Cal2.Wpf.Business.Helper.SnHelper.SetRecordNo(calibrationRecord, P06Prefix);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            // With no period definition found, CalIntervalValue and CalIntervalDateType keep
            // whatever the record already had.
            CalibratingPeriodDefinition calibratingPeriodDefinition = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calibratingPeriodDefinition != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            // The first norm supplies the record's norm code and name, and every norm is wrapped
            // into a new serializable list; if the profile has no norms, IndustryNormList stays as
            // it was.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var norm = new DomainModel.Calibration.SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(norm);
                }
            }
            // JJG profiles mark the record as a verification and copy the global calibration-mode
            // switch; other standards mark it as a calibration and always set JJGCalibrationMode
            // to true.
            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;

                if (DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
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
            // Creation date comes from the task, while the calibration date comes from the test
            // result's run time.
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The due date is computed only when CalIntervalValue has a value, either from the
            // period definition above or one already on the record. The calibration date must also be set
            // first, because the due date is computed from it.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text through ToString with the current
            // culture; the unit is the default ambient temperature unit, not one read from the
            // test result.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            // The profile's ElectricRange is the same Signal object as the UUT's InputSignal, so a
            // change to one shows in the other.
            var profile2 = new Cal2.DomainModel.Calibration.Profiles.IPConvertersCalibrationProfile();
            profile2.ElectricRange = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal;
            profile2.SetPointNumber = TestInfo.CalPoints.Length;
            profile2.Points = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            // Sequence numbers start at 1 and follow array order; CalPoints of 4, 12 and 20 give
            // three points numbered 1, 2 and 3, and SetPointNumber is 3.
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                var p = floatToDouble(TestInfo.CalPoints[i]);
                var sp = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(p);
                sp.SequenceNumber = i + 1;
                profile2.Points.Add(sp);
            }
            // Repeats from the test result sets how many cycles the profile runs.
            profile2.Cycles = TestInfo.Repeats;
            // As-found and as-left data both receive the same profile2 instance and the global I/P
            // converter accuracy settings, so they start from the same points and cycles.
            calibrationRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo, profile2, DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy);
            calibrationRecord.AsLeftData = new Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData(calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo, profile2, DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy);
            return calibrationRecord;
        }


        #endregion
    }
}
