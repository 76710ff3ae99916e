/*
 * Converts one scanned pressure-transmitter task into the shared calibrationRecord field and saves
 * it. ImportPressureTransmitterCalData first fills the record's UUT info from the task's
 * instrument: range, transfer function, power supply, and either HART settings or an electric
 * output signal. It then checks the accuracy against the configured list and builds as-found and
 * as-left test data through InitPressureTransmitterTestData, which reads the record's UUT info and
 * also writes its CalibrationInfo. The steps depend on their order, because the test-data builder
 * expects UUTInfo to be complete and SaveForDataCenter runs last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region Import Metod

        /// <summary>
        /// Any exception in the steps below goes to ImportErrorMessage with the instrument name.
        /// Because saving is the final step, a failure at any point means SaveForDataCenter is not
        /// reached for this task.
        /// </summary>
        private void ImportPressureTransmitterCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                #region Common Part

                // Runs before calibrationRecord.UUTInfo is replaced below.
                InliCommonRecord(task);

                #endregion

                #region UutInfo Part

                // The as-cast gives null when the instrument is not a DIPressureTransmitter. The
                // first member access on pTi then throws, and the outer catch reports it.
                DIPressureTransmitter pTi = task.Instrument as DIPressureTransmitter;
                DITResultInfo taskDataLeft = task.AsLeftResultInfo;
                DITResultInfo taskDataFound = task.AsFoundResultInfo;
                // The test-data builder derives the stroke direction itself from the process mode,
                // so this value only fills the parameter.
                bool isOneWay = false;

                calibrationRecord.UUTInfo = new PressureTransmitterInfo()
                {
                    UUTType = UUTTypeList.Where(t => t.UUTTypeID == UUTTypeConstant.P_TRANSMITTER).AsEnumerable().FirstOrDefault(),
                    UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                    UUTName = pTi.Name,
                    UUTID = pTi.ID.ToString("N"),
                    Model = pTi.Model
                };
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = UUTTypeHelper.GetUUTSubType(GetTransmitSubUUTTypeConstant(pTi));
                // SubUUTType copies the subtype chosen here. The HART branch below later changes
                // TransmitterType but does not update SubUUTType.
                calibrationRecord.UUTInfo.SubUUTType = (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType;

                // LRV and URV become the pressure range in the instrument's input unit. The
                // profiles built later reuse this range.
                double min = pTi.InputRange.LRV, max = pTi.InputRange.URV;
                ((calibrationRecord.UUTInfo as PressureGaugeInfo).Range) = new PressureRange(min, max, pTi.InputRange.Unit.Name);

                #region  Transfer Function

                // Any function type other than Linear, Square or SquareRoot falls back to Linear.
                switch (pTi.XferFunction.FunType)
                {
                    case XferFunType.Linear:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Linear;
                        break;
                    case XferFunType.Square:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Square;
                        break;
                    case XferFunType.SquareRoot:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.SquareRoot;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Linear;
                        break;
                }
                #endregion

                #region Power Supply

                DITTransmitterProcessTestSettings settings;
                // The cast inside the condition assigns settings only after both null checks pass.
                // Without process settings, or with settings of another type, the else branch uses
                // 24 V with a two-wire, powered supply.
                if (pTi.TestInfo != null && pTi.TestInfo.ProcessSetting != null && (settings = pTi.TestInfo.ProcessSetting as DITTransmitterProcessTestSettings) != null)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyValue = settings.RunningSupplyValue;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyUnit = "V";
                    // A wire type outside these four leaves the supply type at whatever the new
                    // PressureTransmitterInfo started with.
                    if (settings.WireType == TransmitterWireType.Two_WithPsu)
                    {
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
                    }
                    else if (settings.WireType == TransmitterWireType.Two_WithoutPsu)
                    {
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithoutPowerSupply;
                    }
                    else if (settings.WireType == TransmitterWireType.Three)
                    {
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.Three;
                    }
                    else if (settings.WireType == TransmitterWireType.Four)
                    {
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.Four;
                    }
                }
                else   /* Default value */
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyValue = 24;
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).PowerSupplyUnit = "V";
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
                }
                #endregion

                // HART instruments get resolution from the HART item and no OutputSignal. Other
                // instruments get an electric OutputSignal built from the output range.
                if (pTi.TransmitterType == TransmitterType.HART)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                    #region HART

                    switch (pTi.HartProcessType)
                    {
                        // Resolution is one unit in the last decimal place of the first tolerance
                        // entry. For example, 3 decimals gives 1/10^3 = 0.001, and rounding to 7
                        // digits leaves 0.001.
                        case HARTProcessType.PV:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.PV;
                            (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, GetToleranceDecimals(pTi.TError.Errors[0])), 7);
                            break;
                        // Percent readings use a fixed resolution of 0.001.
                        case HARTProcessType.Percent:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.Percent;
                            (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, 3), 7);
                            break;
                        // AO and Loop set only the HART item and leave Resolution unchanged. An
                        // unknown process type changes nothing.
                        case HARTProcessType.AO:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.AO;
                            break;
                        case HARTProcessType.Loop:
                            (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP;
                            break;
                        default:
                            break;
                    }

                    #endregion
                }
                else
                {
                    // The output range, for example 4 to 20 in a current unit, becomes the
                    // electric signal that InitPressureTransmitterTestData later needs for its EMF
                    // conversion.
                    double signalMin = pTi.OutputRange.LRV;
                    double signalMax = pTi.OutputRange.URV;

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(1 / Math.Pow(10, GetToleranceDecimals(pTi.TError.Errors[0])), 7);
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new DomainModel.Signal()
                    {
                        Type = SignalType.ElectricSignal,
                        LRV = signalMin,
                        URV = signalMax,
                        Unit = pTi.OutputRange.Unit.Name
                    };
                }
                #endregion

                #region RecordInfo resert

                // Runs after UUTInfo is complete and before the accuracy check reads
                // Accuracy.FSPercent.
                InitCalibrationRecordCommonPart(task);

                #endregion

                #region Tolerence
                try
                {
                    // First throws when no configured accuracy lies within 0.00001 of the record's
                    // FS percent. The catch then stores the value as a custom accuracy. A value
                    // such as 0.25 that is already in the list is left alone.
                    Double Accuracy = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.Where(t => Math.Abs(t - ((calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent)) < 0.00001).First();
                }
                catch
                {
                    SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList, (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PressureTransmitter");
                }

                #endregion

                #region TestData Part
                /* as found*/
                if (taskDataFound != null && _IsSelectedAsFound)
                {
                    // Each side is built only when the task carries that result and the matching
                    // selection flag is set. Otherwise the side is cleared to null.
                    calibrationRecord.AsFoundData = InitPressureTransmitterTestData(taskDataFound, pTi, isOneWay);
                }
                else
                {
                    calibrationRecord.AsFoundData = null;
                }

                /* as left */
                if (taskDataLeft != null && _IsSelectedAsLeft)
                {
                    // As-left is built after as-found, so when both exist the date, temperature
                    // and humidity it writes into CalibrationInfo are the values that remain.
                    calibrationRecord.AsLeftData = InitPressureTransmitterTestData(taskDataLeft, pTi, isOneWay);
                }
                else
                {
                    calibrationRecord.AsLeftData = null;
                }
                #endregion

                // Saves only after both test-data sides have been assigned.
                SaveForDataCenter(task.Instrument, ref importRecordNos);
            }
            catch (Exception ex)
            {
                ImportErrorMessage(ex, task.Instrument.Name);
            }
        }

        /// <summary>
        /// Builds test data for one result set. It first creates a profile from the configured test
        /// points, then builds one up entry and one down entry per point for each repeat, and
        /// appends them to SourcePressureData. It writes CalibrationInfo and reads UUTInfo from the
        /// shared calibrationRecord. The isOneWay argument is overwritten from the process mode
        /// before it is used.
        /// </summary>
        private PressureTransmitter_TestData InitPressureTransmitterTestData(DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo, bool isOneWay)
        {
            ObservableCollection<PressureTransmitterSetPointData> sourceDataList = new ObservableCollection<PressureTransmitterSetPointData>();
            ObservableCollection<PressureTransmitterSetPointData> sourceDataList_Down = new ObservableCollection<PressureTransmitterSetPointData>();
            // These values are overwritten on every call.
            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();
            #region Profile

            PressureTransmitterCalibrationProfile profile = new PressureTransmitterCalibrationProfile();
            profile.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            // A set value of zero counts as positive. For example, points -10, 0, 50 and 100 give
            // SetPointNumber 3 and NegativeSetPointNumber 1.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points are rounded to 7 digits. The per-cycle points below use the raw
                // set values.
                CalibrationPointInfo p = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                p.Unit = instrumentInfo.InputRange.Unit.Name;
                p.SequenceNumber = i + 1;
                profile.Points.Add(p);
            }
            // Cycles equals Repeats. With zero repeats the cycle loop below adds no source data.
            profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            #endregion

            // Each set-point entry created below is bound to this test data, which supplies the
            // ReferenceDecimalDigits used for rounding.
            PressureTransmitter_TestData testdata = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo, profile, GlobalParam.Instance.PressureTransmitter.Accuracy);

            // Any mode other than UpDown counts as one-way.
            isOneWay = instrumentResultData.TestInfo.ProcessSetting.ProcessMode != DIStroke.UpDown;

            #region TaskDataSourceData Ini

            int cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
            {
                // The lists are reused for each cycle. Their entries have already been copied into
                // SourcePressureData, so clearing them drops nothing from it.
                sourceDataList.Clear();
                sourceDataList_Down.Clear();
                DITResultProcessPointList rrr = instrumentResultData.ResultData.ProcessPointList;
                // RepeatIndex is zero-based, while CycleIndex is stored one-based, so repeat 0
                // becomes cycle 1.
                List<DITResultProcessPoint> resultPointList = rrr.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {
                    CalibrationPointInfo calPointInfo = new CalibrationPointInfo()
                    {
                        SequenceNumber = i + 1,
                        Unit = instrumentInfo.InputRange.Unit.Name,
                        SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue
                    };
                    PressureTransmitterSetPointData sourceData = new PressureTransmitterSetPointData(testdata, calPointInfo);
                    PressureTransmitterSetPointData sourceData_Down = new PressureTransmitterSetPointData(testdata, calPointInfo);
                    // Results are matched by exact equality with the unrounded set value. If
                    // nothing matches, the reference and UUT values become NaN.
                    DITResultProcessPoint up = resultPointList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                    // In one-way mode the down entry mirrors the up result, so both entries hold
                    // the same readings.
                    DITResultProcessPoint down = isOneWay ? up : resultPointList.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                    sourceData.SequenceNumber = i + 1;
                    // With N points, up entries are numbered 1..N and down entries 2N-i. For N =
                    // 5, i = 0 gives 10 and i = 4 gives 6, so the reversed down list continues
                    // 6..10 after the up list.
                    sourceData_Down.SequenceNumber = 2 * instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count - i;
                    sourceData.CycleIndex = cycleIndex + 1;
                    sourceData_Down.CycleIndex = cycleIndex + 1;
                    sourceData.CalibrationPoint = calPointInfo;
                    sourceData_Down.CalibrationPoint = calPointInfo;
                    sourceData.RefValue = up != null ? up.InputValue : double.NaN;
                    sourceData_Down.RefValue = down != null ? down.InputValue : double.NaN;
                    sourceData.UUTValue = up != null ? up.OutputValue : double.NaN;
                    sourceData_Down.UUTValue = down != null ? down.OutputValue : double.NaN;
                    // EMF is computed only for electric output signals, and only when a reference
                    // reading was found. Entries with NaN keep their default EMF.
                    if ((calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                    {
                        if (!double.IsNaN(sourceData.RefValue))
                        {
                            sourceData.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(sourceData.RefValue);
                            sourceData.RefEMFString = DecimalDigitsRound.Round(sourceData.RefEMF, sourceData.TestData.ReferenceDecimalDigits);
                        }
                        if (!double.IsNaN(sourceData_Down.RefValue))
                        {
                            sourceData_Down.RefEMF = (calibrationRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(sourceData_Down.RefValue);
                            sourceData_Down.RefEMFString = DecimalDigitsRound.Round(sourceData_Down.RefEMF, sourceData_Down.TestData.ReferenceDecimalDigits);
                        }
                    }
                    sourceDataList.Add(sourceData);
                    sourceDataList_Down.Add(sourceData_Down);
                }
                // One-way ISO 17025 records store only the up pass. All other cases store the up
                // pass and then the down pass in reverse, which in one-way mode repeats the up
                // readings.
                if (isOneWay && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    testdata.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;

                    for (int i = 0; i < sourceDataList.Count; i++)
                    {
                        testdata.SourcePressureData.Add(sourceDataList[i]);
                    }
                }
                else
                {
                    testdata.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < sourceDataList.Count; i++)
                    {
                        testdata.SourcePressureData.Add(sourceDataList[i]);
                    }
                    // Iterating backwards gives descending set points, so the sequence numbers run
                    // in ascending order.
                    for (int i = sourceDataList_Down.Count - 1; i > -1; i--)
                    {
                        testdata.SourcePressureData.Add(sourceDataList_Down[i]);
                    }
                }
            }
            #endregion

            // The returned data holds every cycle in order, with each cycle's up entries followed
            // by its down entries where those are kept.
            return testdata;
        }

        #endregion
    }
}
