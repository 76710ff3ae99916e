/*
 * Converts one DPC2 instrument test result into instantaneous-flowmeter process test data for a
 * calibration record. Initialize_FlowInstant first builds a calibration profile from the UUT info
 * and the instrument's test point list. It then wraps that profile in a new test data object.
 * Finally it fills the object's source process data with one set-point entry per test point, each
 * holding one cycle entry per repeat. Readings are matched to a set point by repeat index,
 * direction and exact set value; ISO17025 one-way runs copy the upward reading into both ascending
 * and descending fields.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData.Process;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// calibrationRecord.UUTInfo must be a FLOWInstantaneousFlowmetersGaugeInfo: the "as" cast
        /// gives null for any other type, and the first dereference of processUUTInfo then throws
        /// NullReferenceException.
        /// </summary>
        private Process_FLOW_InstantaneousFlowmeters_TestData
            Initialize_FlowInstant(
                DomainModel.Calibration.CalibrationRecord calibrationRecord,
                DITResultInfo instrumentResultData, DIInstantaneousFlowmeter instrumentInfo )
        {
            var profile =
                new DomainModel.Calibration.Profiles.Process
                    .FLOWInstantaneousFlowmetersCalibrationProfile();

            var processUUTInfo =
                calibrationRecord.UUTInfo
                    as DomainModel.Calibration.UUTInfo.Process
                        .FLOWInstantaneousFlowmetersGaugeInfo;

            // The range comes from the UUT's input down value, up value and unit, and is stored on
            // the profile in its English string form.
            profile.Range = new MetrologyBase.PressureRange(
                processUUTInfo.InputDownValue,
                processUUTInfo.InputUpValue, processUUTInfo.InputUnitStr ).ToEnString();
            // Zero counts as a positive set point here. For example, test points 0, 5, 10 and -5
            // give SetPointNumber 3 and NegativeSetPointNumber 1.
            profile.SetPointNumber =
                instrumentResultData.TestInfo.ProcessSetting.TestPointList
                    .Where( t => t.SetValue >= 0 ).Count();
            profile.NegativeSetPointNumber =
                instrumentResultData.TestInfo.ProcessSetting.TestPointList
                    .Where( t => t.SetValue < 0 ).Count();
            profile.Points =
                new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.
                    CalibrationPoint.CalibrationPointInfo>();

            for ( int index = 0; index < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; index++ )
            {
                // Profile points keep the instrument's test point order and get 1-based sequence
                // numbers. Only the profile copy is rounded to 7 decimal digits; the matching
                // further down compares against the unrounded SetValue.
                var calibrationPoint = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo( Util.DecimalDigitsRound.RoundDouble45( instrumentResultData.TestInfo.ProcessSetting.TestPointList[index].SetValue, 7 ) );
                // The unit comes from the instrument's input range, not from the UUT input unit
                // used for profile.Range.
                calibrationPoint.Unit = instrumentInfo.InputRange.Unit.Name;
                calibrationPoint.SequenceNumber = index + 1;
                profile.Points.Add( calibrationPoint );
            }

            // Repeats also becomes repeatCount below, which sets how many cycle entries each set
            // point receives.
            profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            var testData =
                new Process_FLOW_InstantaneousFlowmeters_TestData( processUUTInfo,
                    profile, new DomainModel.Calibration.AccuracyGradesSetting() );

            // bTest is true only for the DIStroke.OneWay process mode. Both the division
            // method and the branch taken below depend on it.
            var bTest = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.OneWay
                ? true : false;
            int repeatCount = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // The test data is newly constructed, so clearing only discards anything its
            // constructor may have added. The list then holds imported points alone.
            testData.SourceProcessData.Clear();
            testData.Profile.DivisionMethod =
                bTest
                    ? DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod
                        .OneWay
                    : DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod
                        .Symmetric;


            // This holds the readings of every repeat and both directions; each cycle filters it
            // by RepeatIndex.
            var sourceResultData = instrumentResultData.ResultData.ProcessPointList;

            // The single "&" evaluates both sides, but with two bools the result is the same as
            // "&&". The branch is taken only for ISO17025 records whose process mode is one-way.
            if ( calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025
                 & bTest )
            {
                var calls = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.
                    SetPointData.FLOWInstantaneousFlowmeters_SetPointData>();

                for ( int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++ )
                {
                    var calibrationPoint =
                        new DomainModel.Calibration.SetPointData.FLOWInstantaneousFlowmeters_SetPointData( testData );
                    calibrationPoint.SetPoint =
                        instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                    calibrationPoint.SequenceNumber = i + 1;
                    for ( int cycleIndex = 0; cycleIndex < repeatCount; cycleIndex++ )
                    {
                        // RepeatIndex is compared with the 0-based cycle index, so readings are
                        // expected to be numbered 0 through repeatCount - 1.
                        var points = sourceResultData.ResultPoints.Where( t => t.RepeatIndex == cycleIndex ).ToList();
                        // This matches SetValue by exact double equality with the unrounded set
                        // point. FirstOrDefault returns null when nothing matches, and reading
                        // up.InputValue two statements later then throws.
                        var up = points.Where( t => t.ProcessDirection == ProcessDirection.ToHight && t.SetValue == calibrationPoint.SetPoint ).FirstOrDefault();

                        Initialize_ProgressPointData( up );

                        var cyclePoint =
                            new DomainModel.Calibration.SetPointData.FLOWInstantaneousFlowmeters_SingleCyclePointData( testData );
                        // The cycle entry takes the set point's sequence number, not the cycle's,
                        // so every cycle of one set point shares the same number.
                        cyclePoint.SequenceNumber = i + 1;
                        cyclePoint.SetPoint = calibrationPoint.SetPoint;
                        cyclePoint.AscRefValue = up.InputValue;
                        // Reference values are formatted with ReferenceDecimalDigits and UUT
                        // values with UUTDecimalDigits.
                        cyclePoint.AscRefValueStr = Util.DecimalDigitsRound.Round( cyclePoint.AscRefValue, testData.ReferenceDecimalDigits );
                        cyclePoint.AscUUTValue = up.OutputValue;
                        cyclePoint.AscUUTValueStr = Util.DecimalDigitsRound.Round( cyclePoint.AscUUTValue, testData.UUTDecimalDigits );
                        // A one-way run records only the upward pass, so the descending fields
                        // repeat the same upward reading.
                        cyclePoint.DescRefValue = up.InputValue;
                        cyclePoint.DescRefValueStr = Util.DecimalDigitsRound.Round( cyclePoint.DescRefValue, testData.ReferenceDecimalDigits );
                        cyclePoint.DescUUTValue = up.OutputValue;
                        cyclePoint.DescUUTValueStr = Util.DecimalDigitsRound.Round( cyclePoint.DescUUTValue, testData.UUTDecimalDigits );
                        calibrationPoint.SetPointDataList.Add( cyclePoint );
                    }


                    calls.Add( calibrationPoint );
                }

                // Set points go into SourceProcessData only after every one has been fully built,
                // in test point order.
                for ( int index = 0; index < calls.Count; index++ )
                {
                    testData.SourceProcessData.Add( calls[index] );
                }

            }
            else
            {
                var calls = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.
                    SetPointData.FLOWInstantaneousFlowmeters_SetPointData>();

                for ( int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++ )
                {
                    var calibrationPoint =
                        new DomainModel.Calibration.SetPointData.FLOWInstantaneousFlowmeters_SetPointData( testData );
                    calibrationPoint.SetPoint =
                        instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;
                    calibrationPoint.SequenceNumber = i + 1;
                    for ( int cycleIndex = 0; cycleIndex < repeatCount; cycleIndex++ )
                    {

                        // This branch covers every case except ISO17025 one-way. It pairs an
                        // upward and a downward reading per cycle, using the same repeat filter as
                        // above.
                        var value =
                            sourceResultData.ResultPoints.Where( t => t.RepeatIndex == cycleIndex )
                                .ToList();
                        var up =
                            value.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.ToHight &&
                                    t.SetValue == calibrationPoint.SetPoint ).FirstOrDefault();
                        // The downward reading is matched the same way as the upward one, using
                        // ToLow.
                        var down =
                             value.Where(
                                t =>
                                    t.ProcessDirection == ProcessDirection.ToLow &&
                                    t.SetValue == calibrationPoint.SetPoint ).FirstOrDefault();
                        Initialize_ProgressPointData( up );
                        // Both readings must exist. A missing direction leaves null here, which
                        // throws when its InputValue is read below.
                        Initialize_ProgressPointData( down );

                        var cyclePoint =
                            new DomainModel.Calibration.SetPointData.FLOWInstantaneousFlowmeters_SingleCyclePointData( testData );
                        cyclePoint.SequenceNumber = i + 1;
                        cyclePoint.SetPoint = calibrationPoint.SetPoint;
                        cyclePoint.AscRefValue = up.InputValue;
                        cyclePoint.AscRefValueStr = Util.DecimalDigitsRound.Round( cyclePoint.AscRefValue, testData.ReferenceDecimalDigits );
                        cyclePoint.AscUUTValue = up.OutputValue;
                        cyclePoint.AscUUTValueStr = Util.DecimalDigitsRound.Round( cyclePoint.AscUUTValue, testData.UUTDecimalDigits );
                        // Unlike the one-way branch, the descending fields take their values from
                        // the downward reading.
                        cyclePoint.DescRefValue = down.InputValue;
                        cyclePoint.DescRefValueStr = Util.DecimalDigitsRound.Round( cyclePoint.DescRefValue, testData.ReferenceDecimalDigits );
                        cyclePoint.DescUUTValue = down.OutputValue;
                        cyclePoint.DescUUTValueStr = Util.DecimalDigitsRound.Round( cyclePoint.DescUUTValue, testData.UUTDecimalDigits );
                        calibrationPoint.SetPointDataList.Add( cyclePoint );
                    }

                    calls.Add( calibrationPoint );
                }

                for ( int index = 0; index < calls.Count; index++ )
                {
                    testData.SourceProcessData.Add( calls[index] );
                }

            }


            // The returned object carries the profile, with its division method set from the
            // process mode, plus the per-cycle source data.
            return testData;
        }
    }

 
}
