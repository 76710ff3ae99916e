/*
 * Converts one instrument record from an imported task into the calibration settings of a UUT,
 * with a private method for each instrument kind: temperature switch or indicator with sensor,
 * loop displayer, loop transmitter and signal isolator. Each method reads the first tolerance
 * entry and the input range, writes tolerance, resolution and signal fields onto the UUT passed by
 * ref, builds a calibration profile from the instrument's test point list, and stores that profile
 * binary-serialized in uut.CalProfileData. The indicator and loop methods read
 * uut.InputSignalLRV/URV, so those must already hold values. The switch method sets them itself
 * and merges its item, built by GetSwitchCalibrationItemProfile, into any temperature profile
 * already stored.
 */
using Cal2.Core;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Unit = Selbera.Domain.Unit;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
/// <summary>
/// 任务导入助手阶段二的所有转换实现
/// </summary>
public partial class TaskImportHelpers : DPC2TaskImportViewModel
{
        /// <summary>
        /// 待测对象对象转换为温度感应开关类型
        /// </summary>
        /// <param name="dIInstrument">线路中的待测仪表对象</param>
        /// <param name="uut">校验项目所用的待测仪表信息</param>
        private void Initialize_TemperatureSwitchWithSensorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITemperatureSwitchWithSensor dsw = dIInstrument as DITemperatureSwitchWithSensor;
            // The first error entry's tolerance must be a DISpanErrorTolerance; the as cast gives
            // null for any other type, and tolerance is dereferenced further down.
            var tolerance = dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance;
            uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan; 
            uut.ToleranceFullSpan = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            // Resolution is one unit in the last accuracy decimal: AccuracyDecimals 2 gives 1 /
            // 10^2 = 0.01.
            uut.UUTResolution = 1 / (Math.Pow(10, (double)tolerance.AccuracyDecimals));
            uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            uut.ToleranceFullSpan = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
            // The deadband minimum goes into both ToleranceFullSpan2 and ToleranceSpan2, and the
            // maximum into ToleranceReading2, each rounded to the accuracy decimals. For example,
            // DeadbandMin 1.234 with 2 decimals becomes 1.23.
            uut.ToleranceFullSpan2 = Math.Round(dsw.DeadbandMin, tolerance.AccuracyDecimals); //死区最小门限值
            uut.ToleranceSpan2 = Math.Round(dsw.DeadbandMin, tolerance.AccuracyDecimals);
            uut.ToleranceReading2 = Math.Round(dsw.DeadbandMax, tolerance.AccuracyDecimals); //死区最大门限值
            uut.OutputSignalString = ""; 
            double lrv = dsw.InputRange.LRV;
            double urv = dsw.InputRange.URV;
            // The unit is parsed from its name, so the range string and TemperatureUnitObject both
            // follow the instrument's input range unit.
            Unit temperatureUnit = Unit.Parse(dsw.InputRange.Unit.Name);
            TemperatureRange temperatureRange = new TemperatureRange(lrv, urv, temperatureUnit);
            uut.InputSignalLRV = lrv;
            uut.InputSignalURV = urv;
            uut.TemperatureUnitObject = temperatureUnit;
            uut.InputSignalString = temperatureRange.ToString();
            // The "N" format gives the ID without hyphens, the same form used as the set-point key
            // in GetSwitchCalibrationItemProfile.
            uut.UUTID = dsw.ID.ToString("N");
            uut.Name = dsw.Name;

            // Without TestInfo the switch item runs a single cycle; otherwise the configured
            // repeat count sets its cycles and both group counts.
            int cycles = 1;
            if (dIInstrument.TestInfo != null)
                cycles = dIInstrument.TestInfo.ProcessSetting.Repeats;
            // No lab device is known at import time, so the set point gets a null ReferenceID.
            TemperatureSwitchCalibrationItem temperatureSwitchCalibrationItem = GetSwitchCalibrationItemProfile(dsw, cycles, null);
            // Any profile already stored on the UUT is reused so that its other test items
            // survive. If the data does not deserialize to a TemperatureDUTCalibrationProfile, a
            // new profile is built instead.
            TemperatureDUTCalibrationProfile profile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as TemperatureDUTCalibrationProfile;
            if (profile != null)
            {
                // Only the first switch item is removed before the new one is added, so a profile
                // holding one switch item ends with exactly one.
                TemperatureSwitchCalibrationItem ii = profile.TestItems.FirstOrDefault(t => (t.Type == TemperatureCalibrationItemType.Switch)) as TemperatureSwitchCalibrationItem;
                if (ii != null)
                {
                    profile.TestItems.Remove(ii);
                }

                profile.TestItems.Add(temperatureSwitchCalibrationItem);
            }
            else
            {
                profile = new TemperatureDUTCalibrationProfile();
                profile.TestItems = new List<TemperatureCalibrationItem>();
                profile.TestItems.Add(temperatureSwitchCalibrationItem);
            }
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// 温度开关设定点校验项
        /// </summary>
        public TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(DITemperatureSwitchWithSensor dIInstrument, int cycles, LabDevice labDevice)
        {
            // Cycles, Groups and DownTripGroups all take the same cycle count, so the switch is
            // checked once per cycle in each direction.
            TemperatureSwitchCalibrationItem temperatureSwitchCalibrationItem = new TemperatureSwitchCalibrationItem() { Type = TemperatureCalibrationItemType.Switch };
            temperatureSwitchCalibrationItem.IsEnable = true;
            temperatureSwitchCalibrationItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
             temperatureSwitchCalibrationItem.SetPointConfigDicts = new Dictionary<string, List<string>>();
            temperatureSwitchCalibrationItem.Cycles = cycles;
            temperatureSwitchCalibrationItem.Groups = cycles;
            temperatureSwitchCalibrationItem.DownTripGroups = cycles;
            Unit unit = Unit.Parse(dIInstrument.InputRange.Unit.Name);
            // With an empty unit, the item is returned enabled but with no points and no set-point
            // mapping.
            if (unit.IsEmpty())
            {
                return temperatureSwitchCalibrationItem;
            }
            string tempUnit = unit.Display;
            TemperatureSwitchCalPointInfo point = new TemperatureSwitchCalPointInfo(dIInstrument.SetPoint, tempUnit);
            point.ReferenceID = labDevice?.DeviceID;
            // The action recognition window spans from the midpoint between LRV and the set point
            // to the midpoint between the set point and URV. With set point 80 and range 0 to 200,
            // it runs from 40 to 140.
            point.ActionRecognizationLRV = (dIInstrument.SetPoint + dIInstrument.InputRange.LRV) / 2;
            point.ActionRecognizationURV = (dIInstrument.SetPoint + dIInstrument.InputRange.URV) / 2;
            temperatureSwitchCalibrationItem.Points.Add(point);
            // The point's InnerID maps to the instrument ID with hyphens removed, which links the
            // set point back to the imported instrument.
            temperatureSwitchCalibrationItem.SetPointConfigDicts.Add(point.InnerID, new List<string>() { dIInstrument.ID.ToString().Replace("-","") });
            return temperatureSwitchCalibrationItem;
        }
        /// <summary>
        /// 待测对象对象转换为温度指示器类型
        /// </summary>
        /// <param name="dIInstrument">线路中的待测仪表对象</param>
        /// <param name="uut">校验项目所用的待测仪表信息</param>
        private void Initialize_TemperatureIndicatorWithSensorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITemperatureIndicatorWithSensor gauge = dIInstrument as DITemperatureIndicatorWithSensor;
            int indexN = 0;
            int indexP = 0;
            // Digits controls how many decimals each imported set value keeps when it becomes a
            // calibration point.
            int digits = dIInstrument.InputRange.Digits;

            TemperatureDUTCalibrationProfile profile = new TemperatureDUTCalibrationProfile();
            List<DITPoint> currentList = null;
            //分辨力
            uut.Resolution = 1 / (Math.Pow(10, (double)(dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals)); 
            uut.TemperatureUnitObject = Unit.Parse(gauge.InputRange.Unit.Name);
            uut.IsTransmitterWithSensorInfo = false;
            uut.TemperatureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
            uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            double accuracy= (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            // Accuracy is a percentage of span, turned into a fixed value. A span of 200 at
            // accuracy 0.5 gives 200 * 0.5 * 0.01 = 1.0.
            uut.ToleranceFullSpan = gauge.InputRange.Span * accuracy *0.01; //精度，满程的百分比
            uut.RTDWireType = ConvertRTDWireType(gauge.Wire);
            uut.UUTSubTypeID = 22000001; //使用的热电阻规格
            if (dIInstrument.TestInfo != null)
                currentList = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            //感应器类型
            List<UUTType> tempSTList = new List<UUTType>();
            tempSTList.AddRange(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(Wpf.ModuleBase.UUTClassification.IndicatorWithSensor).SubUUTTypeList);
            tempSTList.AddRange(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(Wpf.ModuleBase.UUTClassification.TransmitterWithSensor).SubUUTTypeList);
            tempSTList.AddRange(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(Wpf.ModuleBase.UUTClassification.SwitchWithSensor).SubUUTTypeList);
            // The sensor type is the first sub-type whose Name equals the instrument's sensor
            // name, searched in the indicator, transmitter and switch lists in that order. If
            // nothing matches, the ID is null.
            uut.TemperatureSensorTypeID = tempSTList.FirstOrDefault(t=>t.Name== gauge.TSensorName)?.UUTTypeID;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // InputSignalLRV and InputSignalURV are read with .Value, so they must already be set
            // on the UUT, or this line throws.
            profile.TemperatureMeasureRange = new TemperatureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, Unit.Parse(uut.InputSignalUnit));
            if (currentList != null)
            {
                // TestItems is only created when the instrument has a test point list; otherwise
                // the profile is serialized with its test items as the constructor left them.
                profile.TestItems = new List<TemperatureCalibrationItem>();
                TemperatureIndicatorCalibrationItem ti = new TemperatureIndicatorCalibrationItem();
                ti.IsEnable = true;
                ti.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                profile.TestItems.Add(ti);
                for (int i = 0; i < currentList.Count; i++)
                {
                    int index = currentList[i].SetValue < 0 ? indexN++ : indexP++;
                    GeneralTemperatureTaskCalPointInfo point = new GeneralTemperatureTaskCalPointInfo(DecimalDigitsRound.RoundDouble45(currentList[i].SetValue, digits), uut.InputSignalUnit);
                    // Sequence numbers are 1-based and follow the order of the imported test point
                    // list.
                    point.SequenceNumber = i + 1;
                    ti.Points.Add(point);
                }
            }
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// 待测对象对象转换为回路显示仪表类型
        /// </summary>
        /// <param name="dIInstrument">线路中的待测仪表对象</param>
        /// <param name="uut">校验项目所用的待测仪表信息</param>
        private void Initialize_LoopDisplayerUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DILoopDisplayer LoopDisplayer = dIInstrument as DILoopDisplayer;
            uut.SelectedToleranceType = AccuracyType.FullSpan;
            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            // The null-conditional chain makes the comparison false when TestInfo, ProcessSetting
            // or the list is missing or empty, and the else branch then takes the resolution from
            // the tolerance decimals.
            if (dIInstrument?.TestInfo?.ProcessSetting?.TestPointList?.Count > 0)
            {
                DITPoint dITPoint = dIInstrument?.TestInfo?.ProcessSetting?.TestPointList?.FirstOrDefault();
                if (dITPoint != null)
                    uut.Resolution = 1 / (Math.Pow(10, dITPoint.SetValueDecimals));
            }
            else
                uut.Resolution = 1 / (Math.Pow(10, (double)(dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals));

            double toleranceLevelSelectedItem = uut.ToleranceLevelSelectedItem;
            try
            {
                // First throws when no stored accuracy lies within 0.00001 of the selected level,
                // and the catch then records that level as a custom accuracy. A match leaves the
                // lists unchanged.
                double ra = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - toleranceLevelSelectedItem) < 0.00001).First();
            }
            catch
            {
                SaveCustomAccuracy(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList, uut.ToleranceLevelSelectedItem, "PressureTransmitter");
            }
            int indexN = 0;
            int indexP = 0;
            int digits = dIInstrument.InputRange.Digits;
            List<DITPoint> currentList = null;
            if (dIInstrument.TestInfo != null)
            {
                currentList = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }
            LOOPIndicatorsCalibrationProfile profile = new LOOPIndicatorsCalibrationProfile();
            profile.InputSignalLRV = uut.InputSignalLRV.Value;
            profile.InputSignalURV = uut.InputSignalURV.Value;
            profile.InputSignalUnit = uut.InputSignalUnit;
            profile.InputSignalString = uut.InputSignalString;
            profile.InputSignalType = uut.Pro_InputSignalTypeObject;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            if (currentList != null)
            {
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                profile.SetPointNumber = currentList.Count;
                for (int i = 0; i < currentList.Count; i++)
                {
                    int index = currentList[i].SetValue < 0 ? indexN++ : indexP++;
                    // Math.Round uses its default to-even midpoint rule here, so 2.5 at 0 digits
                    // rounds to 2.
                    CalibrationPointInfo calPoint = new CalibrationPointInfo(Math.Round(currentList[i].SetValue, digits), profile.InputSignalUnit);
                    calPoint.SequenceNumber = i + 1;
                    profile.Points.Add(calPoint);
                }
                // SetPointNumber is finally the count of non-negative set values and
                // NegativeSetPointNumber the count of negative ones. Set values -50, 0 and 100
                // give 2 and 1, because zero counts as positive.
                profile.SetPointNumber = indexP;
                profile.NegativeSetPointNumber = indexN;
                // TestInfo cannot be null here, because currentList is only non-null when TestInfo
                // was present.
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// 待测对象对象转换为回路传感器类型
        /// </summary>
        /// <param name="dIInstrument">线路中的待测仪表对象</param>
        /// <param name="uut">校验项目所用的待测仪表信息</param>
        private void Initialize_LoopTransmitterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DILoopTransmitter LoopTransmitter = dIInstrument as DILoopTransmitter;
            // The tolerance type depends on the product's company setting: VerificationLevel for
            // the company value checked here, FullSpan for every other value.
            if (ACalProductInfo.Company == CompanyName.OriginCompany)
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            else
            uut.SelectedToleranceType = AccuracyType.FullSpan;

            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.Resolution = 1 / (Math.Pow(10, (double)(dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals));

            int indexN = 0;
            int indexP = 0;
            int digits = dIInstrument.InputRange.Digits;
            List<DITPoint> currentList = null;
            if (dIInstrument.TestInfo != null)
            {
                currentList = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }

            LOOPSensorsTransmittersCalibrationProfile profile = new LOOPSensorsTransmittersCalibrationProfile();
            profile.InputSignalLRV = uut.InputSignalLRV.Value;
            profile.InputSignalURV = uut.InputSignalURV.Value;
            profile.InputSignalUnit = uut.InputSignalUnit;
            profile.InputSignalString = uut.InputSignalString;
            profile.InputSignalType = uut.Pro_InputSignalTypeObject;
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            if (currentList != null)
            {
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                profile.SetPointNumber = currentList.Count;
                for (int i = 0; i < currentList.Count; i++)
                {
                    int index = currentList[i].SetValue < 0 ? indexN++ : indexP++;
                    // Points keep the imported order and are rounded to the input range's digits
                    // by RoundDouble45.
                    CalibrationPointInfo calPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(currentList[i].SetValue, digits), profile.InputSignalUnit);
                    calPoint.SequenceNumber = i + 1;

                    profile.Points.Add(calPoint);
                }
                // Positive and negative set-point counts replace the total assigned before the
                // loop, with zero counted as positive.
                profile.SetPointNumber = indexP;
                profile.NegativeSetPointNumber = indexN;
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// 待测对象对象转换为回路信号隔离转换器类型
        /// </summary>
        /// <param name="dIInstrument">线路中的待测仪表对象</param>
        /// <param name="uut">校验项目所用的待测仪表信息</param>
        private void Initialize_SignalIsolatorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DISignalIsolator SignalIsolator = dIInstrument as DISignalIsolator;
            // As with the transmitter, the company setting chooses between VerificationLevel and
            // FullSpan tolerance.
            if (ACalProductInfo.Company == CompanyName.OriginCompany)
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            else
            uut.SelectedToleranceType = AccuracyType.FullSpan;

            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.Resolution = 1 / (Math.Pow(10, (double)(dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals));

            int indexN = 0;
            int indexP = 0;
            int digits = dIInstrument.InputRange.Digits;
            List<DITPoint> currentList = null;
            if (dIInstrument.TestInfo != null)
            {
                currentList = dIInstrument.TestInfo.ProcessSetting.TestPointList;
            }
            LOOPSignalIsolatorConvertersCalibrationProfile profile = new LOOPSignalIsolatorConvertersCalibrationProfile();
            profile.InputSignalLRV = uut.InputSignalLRV.Value;
            profile.InputSignalURV = uut.InputSignalURV.Value;
            profile.InputSignalUnit = uut.InputSignalUnit;
            profile.InputSignalString = uut.InputSignalString;
            // This profile does not receive an input signal type, unlike the displayer and
            // transmitter profiles.
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            if (currentList != null)
            {
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                profile.SetPointNumber = currentList.Count;
                for (int i = 0; i < currentList.Count; i++)
                {
                    int index = currentList[i].SetValue < 0 ? indexN++ : indexP++;
                    CalibrationPointInfo calPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(currentList[i].SetValue, digits), profile.InputSignalUnit);
                    calPoint.SequenceNumber = i + 1;
                    profile.Points.Add(calPoint);
                }
                // The counts split the set values by sign, and Cycles takes the repeat count from
                // the same TestInfo that supplied the list.
                profile.SetPointNumber = indexP;
                profile.NegativeSetPointNumber = indexN;
                profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }
            // The serialized profile replaces whatever CalProfileData the UUT held before.
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

    }
}
