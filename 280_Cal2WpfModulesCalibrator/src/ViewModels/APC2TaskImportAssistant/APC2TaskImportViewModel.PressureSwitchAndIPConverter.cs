/*
 * Converts pressure-switch and I/P-converter tasks scanned from the calibrator into calibration
 * records and saves them. Each import method works on the shared calibrationRecord field in a
 * fixed order: it starts the record with InliCommonRecord, fills the UUT description from
 * task.Instrument, runs InitCalibrationRecordCommonPart, and registers the accuracy as custom if
 * the global list lacks it. It then builds as-found and as-left test data only when the task has
 * those results and the matching selection flag is set. It ends with SaveForDataCenter, which
 * receives importRecordNos by reference. Any exception inside an import is caught and reported
 * under the instrument's name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Fills calibrationRecord for one pressure-switch task and saves it. importRecordNos is
        /// passed through by reference to SaveForDataCenter.
        /// </summary>
        private void ImportPressureSwitchCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                InliCommonRecord(task);
                // The as-cast yields null for a non-switch instrument, so the first member access
                // throws and the outer catch reports it.
                var pressureSwitch = task.Instrument as DIPressureSwitch;
                var asLeft = task.AsLeftResultInfo;
                var asFound = task.AsFoundResultInfo;
                // UUTType is the first entry in UUTTypeList with the pressure-switch ID, or null
                // if there is none.
                calibrationRecord.UUTInfo = new PressureSwitchInfo()
                                                                   {
                                                                       UUTType =
                                                                           (from t in UUTTypeList.AsEnumerable()
                                                                            where t.UUTTypeID == UUTTypeConstant.P_SWITCHES
                                                                            select t).FirstOrDefault(),
                                                                       UUTClassification =
                                                                           UUTTypeHelper.GetUUTClassification(
                                                                               100),
                                                                       UUTName = pressureSwitch.Name,
                                                                       UUTID = pressureSwitch.ID.ToString("N")
                                                                   };
                // The input range supplies both the stored pressure range and the unit name used
                // later for the calibration point.
                var low = pressureSwitch.InputRange.LRV;
                var high = pressureSwitch.InputRange.URV;
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(low, high, pressureSwitch.InputRange.Unit.Name);
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, GetToleranceDecimals(pressureSwitch.TError.Errors[0])), 7);
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
                (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
                // This runs after the UUT fields are set and before the accuracy check, which
                // reads Accuracy.FSPercent from the UUT info.
                InitCalibrationRecordCommonPart(task);
                (calibrationRecord.UUTInfo as PressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.ToString();
                // First throws when no list value lies within 0.00001 of FSPercent, and the catch
                // then stores FSPercent as a custom accuracy. For example, 0.25 against a list
                // holding 0.25 matches and nothing is saved.
                try
                {
                    double temp =
                          GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(
                            t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    SaveCustomAccuracy(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PressureSwitch");
                }
                // If either condition fails, the as-found data is set to null rather than left
                // unchanged.
                if (asFound != null && _IsSelectedAsFound)
                {
                    calibrationRecord.AsFoundData = InitPressureSwitchTestData(asFound, pressureSwitch);
                }
                else calibrationRecord.AsFoundData = null;

                if (asLeft != null && _IsSelectedAsLeft)
                {
                    calibrationRecord.AsLeftData = InitPressureSwitchTestData(asLeft, pressureSwitch);
                }
                else calibrationRecord.AsLeftData = null;
                // Saving happens only after both test-data blocks have run, so the record that is
                // stored already contains the as-found and as-left data.
                SaveForDataCenter(task.Instrument, ref importRecordNos);
            }
            catch (Exception e)
            {
                // The instrument name is used here, so a null Instrument would throw again inside
                // the catch.
                ImportErrorMessage(e, task.Instrument.Name);
            }
        }

        /// <summary>
        /// Builds pressure-switch test data for one result set. It uses a single high-type
        /// calibration point and adds one set-point entry per repeat.
        /// </summary>
        private PressureSwitch_TestData InitPressureSwitchTestData(DITResultInfo instrumentResultData, DIPressureSwitch instrumentInfo)
        {
            var pressureSwitchCalibrationPointInfo = new SwitchCalibrationPointInfo()
            {
                Unit = instrumentInfo.InputRange.Unit.Name,
                SetPoint = instrumentInfo.SetPoint,
                DeadBandMin = instrumentInfo.DeadbandMin,
                DeadBandMax = instrumentInfo.DeadbandMax
            };
            // The set point is assigned a second time. The final value is the parsed text form of
            // SetPoint, or NaN if that text does not parse as a double.
            pressureSwitchCalibrationPointInfo.SetPoint = instrumentInfo.SetPoint;
            double outValue;
            if (double.TryParse(instrumentInfo.SetPoint.ToString(), out outValue)) pressureSwitchCalibrationPointInfo.SetPoint = outValue;
            else pressureSwitchCalibrationPointInfo.SetPoint = double.NaN;
            pressureSwitchCalibrationPointInfo.Type = PressureSwitchSetPointControlType.High;
            // The tolerance is requested with NaN arguments, and the result depends only on what
            // the UUT info computes from them.
            pressureSwitchCalibrationPointInfo.SetPointTolerance = (calibrationRecord.UUTInfo as PressureGaugeInfo).GetTolerance(double.NaN, double.NaN);

            // These calibration-info fields are written on every call, so when both results are
            // imported the as-left call runs last and its date, temperature and humidity remain.
            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            // TempUnitID is parsed into a unit, and its display text is what gets stored.
            calibrationRecord.CalibrationInfo.TemperatureUnit = Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();

            // The profile holds exactly one point: SetPointNumber 1 and no negative set points.
            var calProfile = new PressureSwitchCalibrationProfile
                                 {
                                     Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range,
                                     SetPointNumber = 1,
                                     NegativeSetPointNumber = 0,
                                     Points = new ObservableCollection<CalibrationPointInfo> { pressureSwitchCalibrationPointInfo }
                                 };
            // Repeats sets both the profile's cycle count and the number of loop passes below;
            // zero repeats gives test data with no set-point entries.
            calProfile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            var pressureData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, calProfile, GlobalParam.Instance.PressureSwitch.Accuracy);
            var cylceNumber = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            for (var cylceIndex = 0; cylceIndex < cylceNumber; cylceIndex++)
            {
                // Only the first contact-point list is read; an empty ContactPointLists throws.
                var resultPoints = instrumentResultData.ResultData.ContactPointLists[0].ResultPoints;
                // The first point of each status is taken for each repeat index. If one is
                // missing, swOn or swOff is null and reading ActionValue throws, so the exception
                // reaches the caller's catch.
                var swOn = resultPoints.Where(t => t.RepeatIndex == cylceIndex && t.SwStatus == DISwitchStatus.SwOn).FirstOrDefault();
                var swOff = resultPoints.Where(t => t.RepeatIndex == cylceIndex && t.SwStatus == DISwitchStatus.SwOff).FirstOrDefault();
                // For a decreasing set action the statuses are swapped. The switch-off reading
                // then becomes HighSwitchingValue and the switch-on reading becomes
                // LowSwitchingValue.
                if (instrumentInfo.SetActionType == SwitchSetActionType.Decrease)
                {
                    var temp = swOn;
                    swOn = swOff;
                    swOff = temp;
                }
                // CycleIndex is 1-based, so repeat index 0 is stored as cycle 1. SequenceNumber is
                // always 1 because there is one point.
                var data = new PressureSwitchSetPointData(pressureData, pressureSwitchCalibrationPointInfo)
                               {
                                   SequenceNumber = 1,
                                   CycleIndex = cylceIndex + 1,
                                   CalibrationPoint = pressureSwitchCalibrationPointInfo,
                                   HighSwitchingValue = swOn.ActionValue,
                                   LowSwitchingValue = swOff.ActionValue

                               };
                pressureData.SourcePressureData.Add(data);
            }
            return pressureData;
        }

        /// <summary>
        /// Fills calibrationRecord for one I/P-converter task. It follows the same steps as the
        /// pressure-switch import, adds a signal range and a transfer function, and assigns a
        /// record number if none is set.
        /// </summary>
        private void ImportIPConverterCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                InliCommonRecord(task);
                var IPConverter = task.Instrument as DIIPConverter;
                var asLeft = task.AsLeftResultInfo;
                var asFound = task.AsFoundResultInfo;
                // isVoltage selects the input signal type and is also passed to
                // InitIPConverterTestData.
                var isVoltage = false;
                calibrationRecord.UUTInfo = new IPConvertersInfo()
                                                                   {
                                                                       UUTType =
                                                                           (from t in UUTTypeList.AsEnumerable()
                                                                            where t.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS
                                                                            select t).FirstOrDefault(),
                                                                       UUTClassification =
                                                                           UUTTypeHelper.GetUUTClassification(
                                                                               100),
                                                                       UUTName = IPConverter.Name,
                                                                       UUTID = IPConverter.ID.ToString("N")
                                                                   };
                // low and high are reused, first for the electrical input range and then, after
                // reassignment, for the pressure output range.
                var low = IPConverter.InputRange.LRV;
                var high = IPConverter.InputRange.URV;
                (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal
                                                                                  {
                                                                                      Type = isVoltage ? SignalType.VoltageSignal : SignalType.ElectricSignal,
                                                                                      LRV = low,
                                                                                      URV = high,
                                                                                      Unit = IPConverter.InputRange.Unit.Name
                                                                                  };
                low = IPConverter.OutputRange.LRV;
                high = IPConverter.OutputRange.URV;
                (calibrationRecord.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(low, high, IPConverter.OutputRange.Unit.Name);
                (calibrationRecord.UUTInfo as IPConvertersInfo).Resolution = 1 / Math.Pow(10, GetToleranceDecimals(IPConverter.TError.Errors[0]));
                // Quadratic maps to Square, and any unlisted function type falls back to Linear.
                switch (IPConverter.XferFunction.FunType)
                {
                    case XferFunType.Linear:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = TransferFunction.Linear;
                        break;
                    case XferFunType.Quadratic:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = TransferFunction.Square;
                        break;
                    case XferFunType.SquareRoot:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = TransferFunction.SquareRoot;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = TransferFunction.Linear;
                        break;
                }
                InitCalibrationRecordCommonPart(task);
                // This is the same match-or-register check as for pressure switches, but against
                // the IPConverters accuracy lists.
                try
                {
                    double temp =
                         GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(
                           t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    SaveCustomAccuracy(GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "IPConverters");
                }
                // A record number is assigned only if the common initialisation left it null or
                // empty.
                if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                {
                    SetRecordNo(calibrationRecord);
                }
                if (asFound != null && _IsSelectedAsFound)
                {
                    // The as-found data is built before the as-left data, matching the order in
                    // the pressure-switch import.
                    calibrationRecord.AsFoundData = InitIPConverterTestData(asFound, IPConverter, isVoltage);
                }
                else calibrationRecord.AsFoundData = null;
                if (asLeft != null && _IsSelectedAsLeft)
                {
                    calibrationRecord.AsLeftData = InitIPConverterTestData(asLeft, IPConverter, isVoltage);
                }
                else calibrationRecord.AsLeftData = null;
                // The record number set above is available before the record is handed to
                // SaveForDataCenter.
                SaveForDataCenter(task.Instrument, ref importRecordNos);
            }
            catch (Exception e)
            {
                ImportErrorMessage(e, task.Instrument.Name);
            }
        }
    }
}
