/*
 * Imports a scanned pressure transducer task into the shared calibrationRecord field and saves it.
 * ImportPressureTransducerCalData fills the UUT info from the scanned instrument (input and output
 * ranges, resolution, transfer function, supply) and registers an accuracy that is not in the
 * configured list. It then builds the as-found and as-left test data through
 * InitPressureTransducerTestData, which pairs the forward and backward readings of each test point
 * per cycle, and passes the record to SaveForDataCenter. Calibrator queries are reported as
 * supported and run AutoScan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Device.Base;
using Cal2.Metro;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase.Configuration;

using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region Private Methods

        /// <summary>
        /// Any exception raised while importing, including ones from the test data builder, is
        /// caught and passed to ImportErrorMessage with the instrument name instead of reaching the
        /// caller.
        /// </summary>
        private void ImportPressureTransducerCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                InliCommonRecord(task);

                // If the scanned instrument is not a DIPressureSensor, instrumentInfo is null and
                // the first member access throws, which lands in the outer catch.
                var instrumentInfo = task.Instrument as DIPressureSensor;
                var asLeftRestultInfo = task.AsLeftResultInfo;
                var asFoundRestultInfo = task.AsFoundResultInfo;
                // The builder works out its own one-way flag from the process mode. The parameter
                // is not passed by ref, so this local stays false.
                var isOneWay = false;

                #region Init Calibration Record
                // UUTType is the first entry whose ID is P_SENSOR, or null when the list has none.
                calibrationRecord.UUTInfo = new PressureSensorInfo()
                {
                    UUTType = UUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.P_SENSOR).AsEnumerable().FirstOrDefault(),
                    UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                    UUTName = instrumentInfo.Name,
                    UUTID = instrumentInfo.ID.ToString("N"),
                };

                // Resolution comes from the decimals of the first tolerance segment. With 3
                // decimals it is 1 / 10^3 = 0.001. For an error type other than AE, SP or RD,
                // GetToleranceDecimals returns NaN, and then Resolution is NaN too.
                var lrv = instrumentInfo.InputRange.LRV;
                var urv = instrumentInfo.InputRange.URV;
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Range = new PressureRange(lrv, urv, instrumentInfo.InputRange.Unit.Name);
                (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = 1.0 / Math.Pow(10, GetToleranceDecimals(instrumentInfo.TError.Errors[0]));
                (calibrationRecord.UUTInfo as PressureSensorInfo).OutputSignalUnit = instrumentInfo.OutputRange.Unit.Name;
                (calibrationRecord.UUTInfo as PressureSensorInfo).OutputSignalLRV = instrumentInfo.OutputRange.LRV;
                (calibrationRecord.UUTInfo as PressureSensorInfo).OutputSignalURV = instrumentInfo.OutputRange.URV;
                (calibrationRecord.UUTInfo as PressureSensorInfo).SensorLinearType = SensorLinearType.Linear;
                (calibrationRecord.UUTInfo as PressureSensorInfo).SensorWorkLine = SensorWorkLine.EndpointTranslationLine;
                // Any transfer function type other than Linear, Square or SquareRoot falls back to
                // Linear.
                switch (instrumentInfo.XferFunction.FunType)
                {
                    case XferFunType.Linear:
                        (calibrationRecord.UUTInfo as PressureSensorInfo).TransferFunction = TransferFunction.Linear;
                        break;
                    case XferFunType.Square:
                        (calibrationRecord.UUTInfo as PressureSensorInfo).TransferFunction = TransferFunction.Square;
                        break;
                    case XferFunType.SquareRoot:
                        (calibrationRecord.UUTInfo as PressureSensorInfo).TransferFunction = TransferFunction.SquareRoot;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as PressureSensorInfo).TransferFunction = TransferFunction.Linear;
                        break;
                }

                // Supply value and unit are written only when the process setting is a
                // DITWithSupplyProcessTestSettings. A supply type other than mA, Volt or OFF
                // leaves the unit untouched.
                if (instrumentInfo.TestInfo != null && instrumentInfo.TestInfo.ProcessSetting != null && (instrumentInfo.TestInfo.ProcessSetting as DITWithSupplyProcessTestSettings) != null)
                {
                    var setting = instrumentInfo.TestInfo.ProcessSetting as DITWithSupplyProcessTestSettings;
                    (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyValue = setting.RunningSupplyValue;
                    if (setting.RunningSupplyType == SupplyType.mA)
                        (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.mA.Name;
                    else if (setting.RunningSupplyType == SupplyType.Volt)
                        (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.Volts.Name;
                    else if (setting.RunningSupplyType == SupplyType.OFF)
                        (calibrationRecord.UUTInfo as PressureSensorInfo).PowerSupplyUnit = ElectricSignalUnit.Disable.Name;
                }

                (calibrationRecord.UUTInfo as PressureSensorInfo).SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);

                // Runs after the UUT-specific fields are set. The accuracy check below reads
                // Accuracy.FSPercent, which is not assigned in this method.
                InitCalibrationRecordCommonPart(task);

                #region Update Accuracy
                try
                {
                    // First throws when no listed accuracy is within 0.00001 of FSPercent, and the
                    // catch then stores the value as a custom accuracy. For example, 0.25 with
                    // 0.25 in the list saves nothing, while 0.3 not in the list is saved under
                    // "PressureSensor".
                    var accuracy = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    SaveCustomAccuracy(GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PressureSensor");
                }
                #endregion
                #endregion

                // Get Result Info
                if (asFoundRestultInfo != null && _IsSelectedAsFound)
                {
                    // As-found data is built only when a result exists and the as-found option is
                    // selected. Otherwise it is set to null, so no as-found section is saved.
                    calibrationRecord.AsFoundData = InitPressureTransducerTestData(asFoundRestultInfo, instrumentInfo, isOneWay);
                }
                else
                {
                    calibrationRecord.AsFoundData = null;
                }

                // As-left is built after as-found. The calibration date, temperature and humidity
                // that the builder writes into the record are therefore those of the as-left run
                // when both are imported.
                if (asLeftRestultInfo != null && _IsSelectedAsLeft)
                {
                    calibrationRecord.AsLeftData = InitPressureTransducerTestData(asLeftRestultInfo, instrumentInfo, isOneWay);
                }
                else
                {
                    calibrationRecord.AsLeftData = null;
                }

                // importRecordNos is passed on by ref, so any change SaveForDataCenter makes to it
                // reaches this method's caller.
                this.SaveForDataCenter(task.Instrument, ref importRecordNos);
            }
            catch (Exception err)
            {
                ImportErrorMessage(err, task.Instrument.Name);
            }
        }

        /// <summary>
        /// Builds one PressureSensor_TestData from a single result. Besides returning it, this also
        /// overwrites the environment and date fields of calibrationRecord.CalibrationInfo.
        /// </summary>
        private PressureSensor_TestData InitPressureTransducerTestData(DITResultInfo instrumentResultData, DIPressureSensor instrumentInfo, bool isOneWay)
        {
            #region Init TestData Common Info

            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();


            var profile = new PressureCalibrationProfile();
            profile.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            // Zero counts as a non-negative set point. For set values -10, 0, 50 and 100,
            // SetPointNumber is 3 and NegativeSetPointNumber is 1.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points are rounded to 7 decimals. The result loop below uses the raw
                // SetValue, both for its CalibrationPointInfo and for matching readings.
                var calibraitonPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                calibraitonPoint.Unit = instrumentInfo.InputRange.Unit.Name;
                calibraitonPoint.SequenceNumber = i + 1;
                profile.Points.Add(calibraitonPoint);
            }
            profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // SetPointResult is cleared right after construction, so it holds only the points
            // added by the loop below.
            var testData = new PressureSensor_TestData(calibrationRecord.UUTInfo as PressureSensorInfo, profile, GlobalParam.Instance.PressureSensor.Accuracy);

            #endregion

            testData.SetPointResult.Clear();
            isOneWay = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.OneWay;

            var cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // For each test point, one final result is built, and each cycle adds one
            // ascending/descending pair to it.
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                var calPointInfo = new CalibrationPointInfo()
                {
                    SequenceNumber = i + 1,
                    Unit = instrumentInfo.InputRange.Unit.Name,
                    SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue
                };

                var point = new PressureSensorSetPointFinalResult(testData) { CalibrationPoint = calPointInfo };

                var headerpoints = instrumentResultData.ResultData.ProcessPointList;

                for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
                {

                    // RepeatIndex is zero-based while the stored CycleIndex is one-based. With
                    // Repeats = 2, groups 0 and 1 become cycles 1 and 2.
                    List<DITResultProcessPoint> pointGroup = headerpoints.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                    // The match compares SetValue with exact double equality. When no forward
                    // reading matches, the point is null and reading InputValue throws, ending the
                    // whole import through the caller's catch.
                    DITResultProcessPoint ascResultPoint = pointGroup.Where(t => t.ProcessDirection == ProcessDirection.Forward && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();


                    DITResultProcessPoint descResultPoint;
                    // In one-way mode the descending side reuses the ascending reading, so both
                    // directions carry identical values.
                    if (isOneWay)
                        descResultPoint = ascResultPoint;
                    else
                        descResultPoint = pointGroup.Where(t => t.ProcessDirection == ProcessDirection.Backwards && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();


                    // The raw readings are kept alongside strings rounded to the reference and UUT
                    // decimal digits of the test data.
                    var setPointData = new RoundTripPressureSensorSetPointData(testData, null, null)
                    {
                        SequenceNumber = i + 1,
                        CycleIndex = cycleIndex + 1,
                        CalibrationPoint = calPointInfo,
                        AscRefValue = ascResultPoint.InputValue,
                        AscRefValueString = DecimalDigitsRound.Round(ascResultPoint.InputValue, testData.ReferenceDecimalDigits),
                        AscUUTValue = ascResultPoint.OutputValue,
                        AscUUTValueString = DecimalDigitsRound.Round(ascResultPoint.OutputValue, testData.UUTDecimalDigits),
                        DescRefValue = descResultPoint.InputValue,
                        DescRefValueString = DecimalDigitsRound.Round(descResultPoint.InputValue, testData.ReferenceDecimalDigits),
                        DescUUTValue = descResultPoint.OutputValue,
                        DescUUTValueString = DecimalDigitsRound.Round(descResultPoint.OutputValue, testData.UUTDecimalDigits),
                    };

                    point.SetPointDataList.Add(setPointData);
                    // Calculate runs after every added cycle, so after the last cycle it covers
                    // all cycles of this point.
                    point.Calculate();
                }


                // The division method is set on the shared profile for every point, so the last
                // point's branch decides it. It becomes OneWay only for one-way runs under
                // ISO17025; otherwise it is Symmetric.
                if (isOneWay && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    testData.SetPointResult.Add(point);
                }
                else
                {
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    testData.SetPointResult.Add(point);
                }
            }

            SequencingService.SetCollectionSequence(testData.SetPointResult);
            return testData;
        }

        /// <summary>
        /// Returns the tolerance magnitude for AE, SP and RD errors and NaN for any other error
        /// type. If Tolerace is not the subtype matching ErrorType, the cast yields null and the
        /// access throws.
        /// </summary>
        private double GetTolerance(DISegmentError error)
        {
            if (error.ErrorType == ErrorType.AE)
            {
                return (error.Tolerace as DIAbsoluteErrorTolerance).AbsoluteValue;
            }
            else if (error.ErrorType == ErrorType.SP)
            {
                return (error.Tolerace as DISpanErrorTolerance).Accuracy;
            }
            else if (error.ErrorType == ErrorType.RD)
            {
                return (error.Tolerace as DIReadingErrorTolerance).Accuracy;
            }

            return double.NaN;
        }

        /// <summary>
        /// Same dispatch as GetTolerance, returning the tolerance's decimal count. The NaN fallback
        /// carries through into the resolution computed during import.
        /// </summary>
        private double GetToleranceDecimals(DISegmentError error)
        {
            if (error.ErrorType == ErrorType.AE)
            {
                return (error.Tolerace as DIAbsoluteErrorTolerance).AbsoluteDecimals;
            }
            else if (error.ErrorType == ErrorType.SP)
            {
                return (error.Tolerace as DISpanErrorTolerance).AccuracyDecimals;
            }
            else if (error.ErrorType == ErrorType.RD)
            {
                return (error.Tolerace as DIReadingErrorTolerance).AccuracyDecimals;
            }

            return double.NaN;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Determine if support query data from calibrator.
        /// </summary>
        public override bool SupportQueryCalibratorData
        {
            // Always true, so the calibrator query is offered for this import assistant.
            get { return true; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Query data from calibrator.
        /// </summary>
        public override void QueryCalibratorData()
        {
            // A calibrator query just runs AutoScan.
            AutoScan();
        }

        #endregion
    }
}
