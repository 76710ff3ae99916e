/*
 * Turns scanned DPC2 instrument data into UUT settings plus a binary-serialized calibration
 * profile, and sends imported as-left and as-found results to an import method for each instrument
 * category. Each Initialize_ method takes the tolerance from the instrument's first error entry
 * and derives a resolution from a decimal count. Some of them also register an accuracy that is
 * missing from the global list as a custom accuracy. Each then fills a category-specific profile
 * from the UUT's input limits and the instrument's test data and stores the serialized bytes in
 * uut.CalProfileData. ImportRecord dispatches on InstrumentCategory, and each Import_ method runs
 * a fresh CalibrationRecord through common initialisation, category initialisation and common
 * calculation, in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Wpf.Helpers;
using AccuracyType = Cal2.MetrologyBase.AccuracyType;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant;
using Selbera.Comm.Devices.DPC2;
using AccuracyGradesSetting = Cal2.DomainModel.Calibration.AccuracyGradesSetting;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers:DPC2TaskImportViewModel
    {


        /// <summary>
        /// Prepares a limit-switch UUT in place with tolerance, resolution and both regulate types
        /// set to UnRegulate. It also builds a LOOPLimitSwitchesAlarmsCalibrationProfile that holds
        /// at most one set point. The UUT's input LRV, URV and unit must already be set, because
        /// the profile copies them.
        /// </summary>
        private void Initialize_LimitSwitchUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            // The as-cast yields null for any other instrument type, yet the set point, deadband
            // and input range are read through this reference below, so callers must pass a
            // DILimitSwitch.
            DILimitSwitch diInstrument = dIInstrument as DILimitSwitch;

            // ZALVOVEX builds grade the tolerance by verification level; every other company uses a
            // full span percentage.
            if (ACalProductInfo.Company == CompanyName.ZALVOVEX)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }
            // Only the first entry of TError.Errors is read, and its tolerance must be a
            // DISpanErrorTolerance or the cast throws InvalidCastException.
            uut.ToleranceLevelSelectedItem = ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).Accuracy;
            // Resolution is one step of the tolerance's last decimal: AccuracyDecimals 3 gives 1 /
            // 10^3 = 0.001, and 0 gives 1.
            uut.Resolution = 1 / Math.Pow(10, ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).AccuracyDecimals);

            uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
            uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;

            uut.OutputSignalString = "";

            // A lambda cannot capture the ref parameter uut, so the accuracy is copied into a
            // local for the comparison below.
            double currentAccuracy = uut.ToleranceLevelSelectedItem;
            try
            {
                // First throws when no list entry lies within 0.00001 of the accuracy, and the
                // catch then saves the value as a custom PressureSwitch accuracy. For example, 0.5
                // against a list holding 0.5 matches and nothing is saved, while an absent 0.35 is
                // saved. Because the catch takes every exception, any failure inside the try also
                // leads to the save.
                var accuracy = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - currentAccuracy) < 0.00001).First();
            }
            catch
            {
                SaveCustomAccuracy(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList,
                                   uut.ToleranceLevelSelectedItem, "PressureSwitch");
            }

            // Decimal count of the input range; the set point and both deadband limits are rounded
            // to it.
            int digits = dIInstrument.InputRange.Digits;

            var profile = new LOOPLimitSwitchesAlarmsCalibrationProfile();
            // Range and ProRange both mirror the UUT's input signal limits and unit, so the
            // profile and the UUT describe the same span.
            profile.Range = new PressureRange((double)uut.InputSignalLRV, (double)uut.InputSignalURV, uut.InputSignalUnit);
            profile.InputSignalLRV = profile.ProRangeDown = (double)uut.InputSignalLRV;
            profile.InputSignalURV = profile.ProRangeUp = (double)uut.InputSignalURV;
            profile.ProRangeUnit = profile.InputSignalUnit = uut.InputSignalUnit;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // A NaN set point leaves the profile without points, set-point counts or cycles, but
            // it is still serialized below.
            if (!double.IsNaN(diInstrument.SetPoint))
            {
                // One positive set point and no negative one, matching the single High point added
                // below.
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                // Cycles come from the process repeat count only when both TestInfo and
                // ProcessSetting exist; otherwise the profile keeps its own default.
                if (dIInstrument.TestInfo != null && dIInstrument.TestInfo.ProcessSetting != null)
                {
                    profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
                }

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                #region 增加测试点
                // The single point carries the set point and the deadband minimum and maximum,
                // each rounded to the input range digits; with 2 digits, 1.2345 becomes 1.23.
                var point = new Pro_SwitchCalibrationPointInfo(DecimalDigitsRound.RoundDouble45(diInstrument.SetPoint, digits),
                                                               DecimalDigitsRound.RoundDouble45(diInstrument.DeadbandMin, digits),
                                                               DecimalDigitsRound.RoundDouble45(diInstrument.DeadbandMax, digits),
                                                               PressureSwitchSetPointControlType.High);
                point.SequenceNumber = 1;
                // The point's unit is the name of the instrument's input range unit, not
                // uut.InputSignalUnit, which was used for the range.
                point.Unit = diInstrument.InputRange.Unit.Name;
                profile.Points.Add(point);
                #endregion
            }
            // The UUT keeps only these bytes, so any change to the profile object after this call
            // is lost unless it is serialized again.
            uut.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// Prepares a differential-pressure flowmeter UUT and a profile whose points come from the
        /// instrument's test point list; unlike the switch and the other flowmeters, it registers
        /// no custom accuracy.
        /// </summary>
        private void Initialize_DPFlowmeterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DIDPFlowmeter diInstrument = dIInstrument as DIDPFlowmeter;

            if (ACalProductInfo.Company == CompanyName.ZALVOVEX)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }
            uut.ToleranceLevelSelectedItem = ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).Accuracy;
            uut.Resolution = 1 / Math.Pow(10, ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).AccuracyDecimals);

            var ptCount = 0;
            var ntCount = 0;
            int digits = dIInstrument.InputRange.Digits;
            List<DITPoint> testPoints = null;
            // ProcessSetting is dereferenced without a check, so it must be present whenever
            // TestInfo is.
            if (dIInstrument.TestInfo != null)
            {
                testPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            var profile = new FLOWDeltaPressureFlowmetersCalibrationProfile();
            profile.InputSignalLRV = (double)uut.InputSignalLRV;
            profile.InputSignalURV = (double)uut.InputSignalURV;
            profile.InputSignalUnit = uut.InputSignalUnit;
            profile.InputSignalString = uut.InputSignalString;
            profile.InputSignalType = uut.Pro_InputSignalTypeObject;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // Without test points the profile is serialized with no Points collection, no
            // set-point counts and default cycles.
            if (testPoints != null)
            {
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Provisional total, replaced after the loop by the split counts.
                profile.SetPointNumber = testPoints.Count;

                for (var i = 0; i < testPoints.Count; i++)
                {
                    // Non-negative set values increment ntCount and negative ones increment
                    // ptCount; j is discarded. For set values -10, 0, 50 and 100, ntCount ends at
                    // 3 and ptCount at 1, giving SetPointNumber 3 and NegativeSetPointNumber 1.
                    var j = (testPoints[i].SetValue >= 0) ? ntCount++ : ptCount++;

                    // Points keep the source order with 1-based sequence numbers, values rounded
                    // to the input range digits, and the profile's input unit.
                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, digits),
                                                         profile.InputSignalUnit);
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                profile.SetPointNumber = ntCount;
                profile.NegativeSetPointNumber = ptCount;

                // Reached only when TestInfo exists, so the repeat count comes from the same
                // ProcessSetting as the points.
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }

            uut.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// Prepares an instantaneous flowmeter UUT, checks its accuracy against the
        /// PressureTransmitter lists, and builds a profile with split positive and negative point
        /// counts.
        /// </summary>
        private void Initialize_InstantaneousFlowmeterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DIInstantaneousFlowmeter diInstrument = dIInstrument as DIInstantaneousFlowmeter;

            if (ACalProductInfo.Company == CompanyName.ZALVOVEX)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }
            uut.ToleranceLevelSelectedItem = ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).Accuracy;
            // Resolution here uses the flow instrument's Decimals, not the tolerance's
            // AccuracyDecimals; Decimals 2 gives 0.01.
            uut.Resolution = 1 / Math.Pow(10, ((DIFlowInstrument)diInstrument).Decimals);

            double currentAccuracy = uut.ToleranceLevelSelectedItem;
            try
            {
                // Same matching rule as for the limit switch, but any miss is saved as a
                // PressureTransmitter custom accuracy.
                var accuracy = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - currentAccuracy) < 0.00001).First();
            }
            catch
            {
                SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList,
                                   uut.ToleranceLevelSelectedItem, "PressureTransmitter");
            }

            // The output signal type is derived from the output range unit name through
            // FlowMeterSignalType.FlowUnitConvert.
            uut.OutputSignalTypeID = FlowMeterSignalType.FlowUnitConvert(diInstrument.OutputRange.Unit.Name);


            var ptCount = 0;
            var ntCount = 0;
            int digits = dIInstrument.InputRange.Digits;
            List<DITPoint> testPoints = null;
            if (dIInstrument.TestInfo != null)
            {
                testPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            var profile = new FLOWInstantaneousFlowmetersCalibrationProfile();
            profile.InputSignalLRV = (double)uut.InputSignalLRV;
            profile.InputSignalURV = (double)uut.InputSignalURV;
            profile.InputSignalUnit = uut.InputSignalUnit;
            profile.InputSignalString = uut.InputSignalString;
            // DownValue and UpValue repeat the input limits, and ValueUnit takes the input signal
            // string rather than the unit.
            profile.DownValue = (double)uut.InputSignalLRV;
            profile.UpValue = (double)uut.InputSignalURV;
            profile.ValueUnit = uut.InputSignalString;
            profile.InputSignalType = uut.Pro_InputSignalTypeObject;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            if (testPoints != null)
            {
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                profile.SetPointNumber = testPoints.Count;

                for (var i = 0; i < testPoints.Count; i++)
                {
                    // Same counting rule as the differential-pressure flowmeter: values of zero
                    // and above go to ntCount, negative values go to ptCount.
                    var j = (testPoints[i].SetValue >= 0) ? ntCount++ : ptCount++;

                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, digits),
                                                         profile.InputSignalUnit);
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                profile.SetPointNumber = ntCount;
                profile.NegativeSetPointNumber = ptCount;

                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }

            uut.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// Prepares a tachometer or vortex meter UUT. It reads the instrument as a
        /// DITurbineFlowmeter and sets the input and output signal types before building the
        /// profile.
        /// </summary>
        private void Initialize_VortexFlowmeterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITurbineFlowmeter diInstrument = dIInstrument as DITurbineFlowmeter;

            if (ACalProductInfo.Company == CompanyName.ZALVOVEX)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }
            uut.ToleranceLevelSelectedItem = ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).Accuracy;
            uut.Resolution = 1 / Math.Pow(10, ((DIFlowInstrument)diInstrument).Decimals);

            // The input signal type comes from the input range unit name. InputSignalUnit is
            // assigned from InputFlowSignalObject only after that id is set, and the profile below
            // copies this unit.
            uut.InputSignalTypeID = FlowMeterSignalType.FlowUnitConvert(diInstrument.InputRange.Unit.Name);
            uut.InputSignalUnit = uut.InputFlowSignalObject.Display;
            // The output type is converted as an electric signal unit, whereas the instantaneous
            // flowmeter converts its output as a flow unit.
            uut.OutputSignalTypeID = ElectricSignalUnit.UnitConvert(diInstrument.OutputRange.Unit.Name);
            
            double currentAccuracy = uut.ToleranceLevelSelectedItem;
            try
            {
                // A miss against the standard list is again saved as a PressureTransmitter custom
                // accuracy.
                var accuracy = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - currentAccuracy) < 0.00001).First();
            }
            catch
            {
                SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList,
                                   uut.ToleranceLevelSelectedItem, "PressureTransmitter");
            }

            var ptCount = 0;
            var ntCount = 0;
            int digits = dIInstrument.InputRange.Digits;
            List<DITPoint> testPoints = null;
            if (dIInstrument.TestInfo != null)
            {
                testPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            var profile = new FLOWTachometersVortexMetersCalibrationProfile();
            profile.InputSignalLRV = (double)uut.InputSignalLRV;
            profile.InputSignalURV = (double)uut.InputSignalURV;
            profile.InputSignalUnit = uut.InputSignalUnit;
            profile.InputSignalString = uut.InputSignalString;
            profile.InputSignalType = uut.Pro_InputSignalTypeObject;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            if (testPoints != null)
            {
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                profile.SetPointNumber = testPoints.Count;

                for (var i = 0; i < testPoints.Count; i++)
                {
                    // Non-negative set values count toward SetPointNumber and negative ones toward
                    // NegativeSetPointNumber.
                    var j = (testPoints[i].SetValue >= 0) ? ntCount++ : ptCount++;

                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(testPoints[i].SetValue, digits),
                                                         profile.InputSignalUnit);
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                profile.SetPointNumber = ntCount;
                profile.NegativeSetPointNumber = ptCount;

                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }

            uut.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// Prepares a volume totalizer UUT from pulse data. It builds identical points, each
        /// holding the total flow divided by the K factor.
        /// </summary>
        private void Initialize_FlowIntegratorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DIFlowIntegrator diInstrument = dIInstrument as DIFlowIntegrator;
            // The tolerance type is cleared here instead of being chosen by company as in the
            // other methods.
            uut.ToleranceType = null;
            uut.ToleranceLevelSelectedItem = ((DISpanErrorTolerance)(dIInstrument.TError.Errors[0].Tolerace)).Accuracy;
            uut.Resolution = 1 / Math.Pow(10, (dIInstrument as DIFlowInstrument).Decimals);

            // K factor, total flow, pulse frequency and amplitude are copied from the scanned
            // integrator onto the UUT.
            uut.KParam = diInstrument.KParam;
            uut.TotalFlow = diInstrument.TotalFlow;
            uut.PulseFrequency = diInstrument.Frequency;
            uut.Amplitude = diInstrument.Voltage;

            // The input signal type comes from the integrator's flow unit name through
            // ItemClass.FlowUnitConvert.
            uut.InputSignalTypeID = ItemClass.FlowUnitConvert(diInstrument.FlowUnit.Name);

            // The same Decimals value gives both the resolution and the rounding digits for the
            // points.
            int digits = (dIInstrument as DIFlowInstrument).Decimals;

            
            var profile = new FLOWVolumeTotalizersCalibrationProfile();
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // The final serialization at the end of the method replaces these bytes, so this
            // assignment matters only while the method is still running.
            uut.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profile).GetBuffer();
            // A NaN total flow leaves the profile without points or cycles.
            if (!double.IsNaN(diInstrument.TotalFlow))
            {
                profile.Cycles = 1;
                // Two points by default; the process repeat count replaces this when TestInfo
                // exists, and a count of zero or less leaves the point list empty.
                profile.SetPointNumber = 2;
                if (diInstrument.TestInfo != null)
                    profile.SetPointNumber = (int)diInstrument.TestInfo.ProcessSetting.Repeats;

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                CalibrationPointInfo point = null;
                // Every point has the same value, TotalFlow / KParam rounded to Decimals. For
                // example, 1000 / 2.5 with 2 decimals gives 400.00 for each point. A KParam of
                // zero gives an infinite or NaN double, not an exception.
                for (int i = 0; i < profile.SetPointNumber; i++)
                {
                    point = new CalibrationPointInfo(
                    DecimalDigitsRound.RoundDouble45(diInstrument.TotalFlow / diInstrument.KParam, digits),
                    diInstrument.FlowUnit.Name);
                    // Sequence numbers run from 1 to SetPointNumber.
                    point.SequenceNumber = i+1; 
                    profile.Points.Add(point);
                }
            }
            uut.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profile).GetBuffer();
        }
        /// <summary>
        /// Categories with no case here fall through silently, so no record is imported and no
        /// error is raised.
        /// </summary>
        private void ImportRecord(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            switch (task.Instrument.Category)
            {
                case InstrumentCategory.DialGauge:                         //指示仪
                    Import_DialGauge(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.DigitalGauge:                      //数显仪
                    Import_DigitalGauge(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.PressureTransmitter:               //压力变送器
                    Import_PressureTransmitter(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.PressureSwitch:                    //压力开关
                    Import_PressureSwitch(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.IPConverter:                       //I/P转换器
                    Import_IPConverter(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.PressureSensor:                    //压力传感器
                    // For ZALVOVEX a pressure sensor is imported as a pressure transmitter record.
                    if (ACalProductInfo.Company == CompanyName.ZALVOVEX)
                        Import_PressureTransmitter(task, asLeftResultInfo, asFoundResultInfo);
                    else
                        Import_PressureSensor(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TemperatureIndicator:              //温度指示仪
                    Import_TemperatureIndicator(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TemperatureTransmitter:            //温度变送器
                    Import_TemperatureTransmitter(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TemperatureTransmitterWS:
                    Import_TemperatureTransmitterWithSensor(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TemperatureSwitch:                 //温度开关
                    Import_TemperatureSwitch(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TemperatureSwitchWS:
                    Import_TemperatureSwitchWithSensor(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TemperatureIndicatorWS:
                    Import_TemperatureIndicatorWithSensor(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.LoopIndicator:                     //回路指示仪
                    Import_LoopIndicator(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.LoopTransmitters:                  //回路变送器
                    Import_LoopTransmitters(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.LoopConvertors:                    //回路转换器
                    Import_LoopConvertors(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.LoopSwitches:                      //回路开关/报警器
                    Import_LoopSwitches(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.DeltaPressureFlowmeters:           //差压式流量计
                    Import_FlowDelta(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.InstantaneousFlowmeters:           //瞬时流量计
                    Import_FlowInstant(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.TachometersVortexMeters:           //转速式/涡街式流量表
                    Import_FlowVT(task, asLeftResultInfo, asFoundResultInfo);
                    break;
                case InstrumentCategory.VolumeTotalizers:                  //体积型/电磁式流量积算器
                    Import_FlowTV(task, asLeftResultInfo, asFoundResultInfo);
                    break;
            }
        }

        /// <summary>
        /// Builds a dial-gauge record in three stages: common fields, then dial-gauge fields, then
        /// the common calculation. The record is not returned, so whatever is kept must be kept by
        /// these calls.
        /// </summary>
        internal void Import_DialGauge(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var record = new CalibrationRecord();

            Initialize_CommonRecord(task, record, asLeftResultInfo, asFoundResultInfo);
            Initialize_DialGauge(task, record, asLeftResultInfo, asFoundResultInfo);
            Initialize_CommonCalculate(record, asLeftResultInfo, asFoundResultInfo);
        }

        /// <summary>
        /// Same three-stage order as the dial gauge, with the digital-gauge initialiser in the
        /// middle stage.
        /// </summary>
        internal void Import_DigitalGauge(ScanedTask task, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            var record = new CalibrationRecord();

            Initialize_CommonRecord(task, record, asLeftResultInfo, asFoundResultInfo);
            Initialize_DigitalGauge(task, record, asLeftResultInfo, asFoundResultInfo);
            Initialize_CommonCalculate(record, asLeftResultInfo, asFoundResultInfo);
        }
    }
}
