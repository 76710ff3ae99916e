/*
 * Turns an instrument record from an imported DPC2 task into a UUT, covering I/P converters,
 * pressure switches and temperature indicators, transmitters, transmitters with sensor and
 * switches. Each Initialize_ method casts the instrument to its concrete type and fills tolerance,
 * resolution and signal fields on the UUT. It then builds the matching calibration profile from
 * the task's test points, or from the switch set point, and stores the binary-serialized profile
 * in uut.CalProfileData. The temperature indicator, transmitter and switch methods share
 * Initialize_ProcessProfile, which must run before their points are built because it sets the
 * input unit that those points use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Selbera.Comm.Devices.TAU;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    using TestConfiguration = Cal2.DomainModel.TestConfiguration;
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// Builds an I/P converter UUT. Tolerance and resolution come from the first error
        /// tolerance, and points come from the task's test point list when TestInfo exists.
        /// </summary>
        private void Initialize_IPConverterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DIIPConverter anIPConverter = dIInstrument as DIIPConverter;

            #region
            //精度
            if (ACalProductInfo.Company == CompanyName.Calibration_International)
            {
                // The tolerance type depends only on the product's company: VerificationLevel for
                // that one company, FullSpan for every other.
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }

            // Only the first entry of TError.Errors is read, and it is expected to be a
            // DISpanErrorTolerance.
            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            // Resolution is one unit in the last shown decimal, e.g. AccuracyDecimals 2 gives 1 /
            // 10^2 = 0.01.
            uut.Resolution = 1 / Math.Pow(10, (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);
            #endregion


            uut.Shotpin = true;
            #region 精度不在备选精度中时保存为自定义精度
            // The accuracy is copied into a local so the lambda below captures a plain value.
            double candidate = uut.ToleranceLevelSelectedItem;
            try
            {
                // First throws when no listed accuracy lies within 0.00001 of the candidate, so a
                // value such as 0.25 matches a listed 0.2500001 but 0.3 does not match 0.25. The
                // exception is the signal used to save a custom accuracy.
                double t = TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable().Where(r => Math.Abs(r - candidate) < 0.00001).First();
            }
            catch (Exception)
            {
                // Reached only when the accuracy is missing from the standard list; the value is
                // then stored under the "IPConverters" key in the custom accuracy list.
                SaveCustomAccuracy(TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList,
                uut.ToleranceLevelSelectedItem, "IPConverters");

            }
            #endregion

            #region 定义校准点和量程,为后续序列化二进制数组做准备
            IPConvertersCalibrationProfile aConvertersCalProfile = new IPConvertersCalibrationProfile();
            int decimalDigits = dIInstrument.InputRange.Digits;

            // dIPoints stays null when the instrument has no TestInfo. In that case the profile
            // keeps its default points, point count and cycles.
            List<DITPoint> dIPoints = null;
            if (dIInstrument.TestInfo != null)
                dIPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;

            aConvertersCalProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // The pressure range is taken from the UUT's input signal fields, so the caller must
            // set InputSignalLRV, InputSignalURV and InputSignalUnit beforehand.
            aConvertersCalProfile.Range = new PressureRange((double)uut.InputSignalLRV.Value, (double)uut.InputSignalURV.Value, uut.InputSignalUnit);
            if (dIPoints != null)
            {
                aConvertersCalProfile.SetPointNumber = dIPoints.Count;
                aConvertersCalProfile.Cycles = (int)(dIInstrument.TestInfo.ProcessSetting.Repeats);
                // An Up stroke maps to Symmetric and any other mode to OneWay. SetDivisionMethod
                // assigns DivisionMethod again below, so that call decides the stored value.
                aConvertersCalProfile.DivisionMethod = dIInstrument.TestInfo.ProcessSetting.ProcessMode == DIStroke.Up ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;

                aConvertersCalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < dIPoints.Count; i++)
                {
                    // Set values are used unrounded here, in the unit of the converter's input
                    // range.
                    CalibrationPointInfo cP = new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(dIPoints[i].SetValue, anIPConverter.InputRange.Unit.Name));
                    //Security8-06-708 当从仪表导入任务时，导入任务的校准点序号是不对的
                    cP.SequenceNumber = i + 1;
                    aConvertersCalProfile.Points.Add(cP);
                }
            }

            // Runs whether or not test points exist; SetDivisionMethod receives TestInfo even when
            // it is null.
            aConvertersCalProfile.DivisionMethod = SetDivisionMethod(dIInstrument.TestInfo);
            #endregion

            // Serialization must come last, because changes made to the profile afterwards would
            // not reach the stored bytes.
            uut.CalProfileData = SerializerFactory.BinarySerialize(aConvertersCalProfile).GetBuffer();
        }

        /// <summary>
        /// Builds a pressure switch UUT with one switch point taken from the instrument's set point
        /// and deadband limits.
        /// </summary>
        private void Initialize_PressureSwitchUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DIPressureSwitch aPressureSwitch = dIInstrument as DIPressureSwitch;

            #region
            //精度
            if (ACalProductInfo.Company == CompanyName.Calibration_International)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }

            uut.ToleranceLevelSelectedItem = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            uut.Resolution = 1 / Math.Pow(10, (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);

            // Set point and deadband are both marked as not regulated, and the output signal
            // string is cleared because a switch has no analogue output.
            uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
            uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
            uut.OutputSignalString = "";
            #endregion


            #region 精度不在备选精度中时保存为自定义精度
            double candidate = uut.ToleranceLevelSelectedItem;
            try
            {
                // Same lookup with the same tolerance as the converter case, against the pressure
                // switch accuracy list.
                double t = TestConfiguration.GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(r => Math.Abs(r - candidate) < 0.00001).First();
            }
            catch (Exception)
            {
                SaveCustomAccuracy(TestConfiguration.GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList,
                uut.ToleranceLevelSelectedItem, "PressureSwitch");

            }
            #endregion

            #region 定义校准点和量程,为后续序列化二进制数组做准备
            // Input range digits set the rounding of the set point and deadband values below.
            int decimalDigits = dIInstrument.InputRange.Digits;
            PressureSwitchCalibrationProfile switchCalProfile = new PressureSwitchCalibrationProfile();
            switchCalProfile.Range = new PressureRange((double)uut.InputSignalLRV.Value, (double)uut.InputSignalURV.Value, uut.InputSignalUnit);
            switchCalProfile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // AutoDivideSetPoints runs after SetPointNumber is 1 and after UUTConfiguration is
            // set, and it reads that configuration.
            switchCalProfile.SetPointNumber = 1;

            //自动划分设定点(这里所有的点都划分出来了,但是是否启用由ImportDPC2Task来控制
            switchCalProfile.AutoDivideSetPoints(switchCalProfile.UUTConfiguration);
            // A NaN set point means the device gave no switch point, so the auto-divided points
            // and default cycles are kept.
            if (!double.IsNaN(aPressureSwitch.SetPoint))
            {
                switchCalProfile.NegativeSetPointNumber = 0;
                // Cycles are copied only when both TestInfo and ProcessSetting exist; otherwise
                // the profile default stays.
                if (dIInstrument.TestInfo != null && dIInstrument.TestInfo.ProcessSetting != null)
                {
                    switchCalProfile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
                }
                switchCalProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // Set point, deadband minimum and deadband maximum are rounded with RoundDouble45
                // to the range's digits, e.g. Digits 2 turns 1.2345 into 1.23. The control type is
                // always High here.
                SwitchCalibrationPointInfo cP = new SwitchCalibrationPointInfo(aPressureSwitch.SetPoint.RoundDouble45(decimalDigits), aPressureSwitch.DeadbandMin.RoundDouble45(decimalDigits), aPressureSwitch.DeadbandMax.RoundDouble45(decimalDigits), PressureSwitchSetPointControlType.High);
                cP.SequenceNumber = 1;
                // The point's set point tolerance equals the UUT accuracy chosen above.
                cP.SetPointTolerance = uut.ToleranceLevelSelectedItem;
                cP.Unit = aPressureSwitch.InputRange.Unit.Name;
                switchCalProfile.Points.Add(cP);
            }

            // The division method is set after the points are built, whether or not a set point
            // existed.
            switchCalProfile.DivisionMethod = SetDivisionMethod(dIInstrument.TestInfo);
            #endregion

            uut.CalProfileData = SerializerFactory.BinarySerialize(switchCalProfile).GetBuffer();
        }

        /// <summary>
        /// Shared by the temperature indicator, transmitter and switch builders. It sets the
        /// tolerance on the UUT and the input signal fields and CJC mode on the given profile.
        /// Callers rely on profile.InputSignalUnit being set here before they create points.
        /// uut.InputSignalString is copied as it stands, so the caller must have filled it.
        /// </summary>
        private void Initialize_ProcessProfile(ProcessCalibrationProfile profile, UUT uut, DITemperatureInstrument instrument)
        {
            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            #region
            //精度
            if (ACalProductInfo.Company == CompanyName.Calibration_International)
            {
                uut.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            else
            {
                uut.SelectedToleranceType = AccuracyType.FullSpan;
            }

            // Accuracy and resolution follow the same rule as the pressure builders: first error
            // entry, resolution = 1 / 10^AccuracyDecimals.
            uut.ToleranceLevelSelectedItem = (instrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;

            uut.Resolution = 1 / Math.Pow(10, (instrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals);
            #endregion

            //过程校准器UUT输入输出信号类型不全,现在只能根据具体类型为UUT匹配输入信号类型
            #region 为uut匹配输入信号类型以及对应的TC/RTD型号,以便序列化二进制数组以及在UUT设置界面中显示

            List<UUTType> temperatureSignalTypes = new List<UUTType>();
            // Sensor candidates are the sub-types of three temperature UUT types, merged in this
            // order. The first whose Name equals the instrument's TSensorName wins, and the result
            // is null when none matches.
            temperatureSignalTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            temperatureSignalTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            temperatureSignalTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            uut.Pro_InputSignalTypeObject = temperatureSignalTypes.FirstOrDefault(t => t.Name == instrument.TSensorName);

            List<TC_RTD_SignalType> tcRTDSig = TC_RTD_SignalType.GetTC_RTD_Signals();
            // List.Find returns null when no TC/RTD signal has that type name.
            uut.InputTC_RTD_SignalObject = tcRTDSig.Find(t => t.TypeName == instrument.TSensorName);
            #endregion

            // The profile's input range comes from the instrument's own input range, not from the
            // UUT fields.
            profile.InputSignalLRV = instrument.InputRange.LRV;
            profile.InputSignalURV = instrument.InputRange.URV;
            profile.InputSignalUnit = instrument.InputRange.Unit.Name;
            profile.InputSignalString = uut.InputSignalString;
            profile.InputSignalType = uut.Pro_InputSignalTypeObject;
            //CJC
            profile.CJCModeSelected = instrument.CJCType == CJCType.Fixed ? CJCMode.CJCMode_Fixed : CJCMode.CJCMode_Inner;
            profile.CJCValue = instrument.CjcFixedValue;
        }

        /// <summary>
        /// Builds a temperature indicator UUT whose points are the task's test points, rounded to
        /// the input range digits.
        /// </summary>
        private void Initialize_TemperatureIndicatorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITemperatureIndicator aIndicator = dIInstrument as DITemperatureIndicator;

            Pro_Digital_IndicatorCalibrationProfile digital_IndicatorCalibrationProfile = new Pro_Digital_IndicatorCalibrationProfile();

            //用于记录正负点的数量
            int negativeMeasurePointCount = 0;
            int positiveMeasurePointCount = 0;
            int decimalDigits = dIInstrument.InputRange.Digits;

            List<DITPoint> dIPoints = null;
            if (dIInstrument.TestInfo != null)
                dIPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;

            // Must run before the loop, because each point takes
            // digital_IndicatorCalibrationProfile.InputSignalUnit, which this call sets.
            Initialize_ProcessProfile(digital_IndicatorCalibrationProfile, uut, aIndicator);

            uut.OutputSignalString = "";
            if (dIPoints != null)
            {
                digital_IndicatorCalibrationProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // This count is replaced after the loop by the non-negative point count.
                digital_IndicatorCalibrationProfile.SetPointNumber = dIPoints.Count;
                for (int i = 0; i < dIPoints.Count; i++)
                {
                    // Zero counts as positive. For set values -20, 0, 50 and 100 the loop gives 3
                    // positive and 1 negative.
                    if (dIPoints[i].SetValue >= 0)
                        positiveMeasurePointCount++;
                    else
                        negativeMeasurePointCount++;
                    CalibrationPointInfo cP = new CalibrationPointInfo(dIPoints[i].SetValue.RoundDouble45(decimalDigits), digital_IndicatorCalibrationProfile.InputSignalUnit);
                    cP.SequenceNumber = i + 1;
                    digital_IndicatorCalibrationProfile.Points.Add(cP);
                }
                digital_IndicatorCalibrationProfile.SetPointNumber = positiveMeasurePointCount;
                digital_IndicatorCalibrationProfile.NegativeSetPointNumber = negativeMeasurePointCount;
                // Cycles are set only when points exist, and TestInfo is known to be non-null
                // inside this branch.
                digital_IndicatorCalibrationProfile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
            }

            uut.CalProfileData = SerializerFactory.BinarySerialize(digital_IndicatorCalibrationProfile).GetBuffer();
        }

        /// <summary>
        /// Builds a temperature transmitter UUT. The sub-type and RTD wire type are set first, and
        /// then points are built as for the indicator.
        /// </summary>
        private void Initialize_TemperatureTransmitterUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITemperatureTransmitter aTransmitter = dIInstrument as DITemperatureTransmitter;

            int negativeMeasurePointCount = 0;
            int positiveMeasurePointCount = 0;
            int decimalDigits = dIInstrument.InputRange.Digits;
            var profile = new Pro_TransmittersCalibrationProfile();

            // The sub-type ID and wire type are derived from the transmitter by helper methods
            // elsewhere in this class.
            uut.UUTSubTypeID = GetTransmitSubUUTTypeConstant(aTransmitter);
            uut.RTDWireType = ConvertRTDWireType(aTransmitter.Wire);

            List<DITPoint> dIPoints = null;
            if (dIInstrument.TestInfo != null)
                dIPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;

            // Called before the loop so profile.InputSignalUnit is available for each point.
            Initialize_ProcessProfile(profile, uut, aTransmitter);

            if (dIPoints != null)
            {
                // Overwritten below by the positive count.
                profile.SetPointNumber = dIPoints.Count;
                profile.Cycles = (int)(dIInstrument.TestInfo.ProcessSetting.Repeats);
                profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < dIPoints.Count; i++)
                {
                    if (dIPoints[i].SetValue >= 0)
                        positiveMeasurePointCount++;
                    else
                        negativeMeasurePointCount++;
                    CalibrationPointInfo cP = new CalibrationPointInfo(dIPoints[i].SetValue.RoundDouble45(decimalDigits), profile.InputSignalUnit);
                    cP.SequenceNumber = i + 1;
                    profile.Points.Add(cP);
                }
            }
            // These two assignments sit outside the points branch, so without test points both
            // counts end up 0.
            profile.SetPointNumber = positiveMeasurePointCount;
            profile.NegativeSetPointNumber = negativeMeasurePointCount;
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// Builds a temperature transmitter-with-sensor UUT, with a temperature DUT profile holding
        /// one indicator test item that contains every test point.
        /// </summary>
        private void Initialize_TemperatureTransmitterWithSensorUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITemperatureTransmitterWithSensor gauge = dIInstrument as DITemperatureTransmitterWithSensor;

            int negativeMeasurePointCount = 0;
            int positiveMeasurePointCount = 0;
            int decimalDigits = dIInstrument.InputRange.Digits;
            var profile = new TemperatureDUTCalibrationProfile();

            #region 仪表类型:温度校准器(输出电信号的)
            if (gauge != null)
            {
                // Only a HART transmitter in Normal or Set process mode gets a 4 to 20 mA electric
                // output. The output string then reads "(4~20)mA".
                if (gauge.TransmitterType == TransmitterType.hart)
                {
                    if (gauge.HartProcessType == HARTProcessType.Normal || gauge.HartProcessType == HARTProcessType.Set)
                    {
                        uut.OutputSignalLRV = 4;
                        uut.OutputSignalURV = 20;
                        uut.OutputSignalUnit = "mA";
                        uut.OutputSignalString = string.Format("({0}~{1}){2}", uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
                        uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                    }
                }
            }
            #endregion

            #region
            //没有相关解释，只知道DUT上读取不到这2个值，仪表也没有相关的设置（TC508） 
            uut.Resolution = 2;
            uut.Resolution2 = 3;
            #endregion

            // From here on gauge is used without the null check made above.
            uut.UUTSubTypeID = GetTransmitSubUUTTypeConstant(gauge);
            uut.TemperatureUnitObject = Unit.Parse(gauge.InputRange.Unit.Name);
            uut.IsTransmitterWithSensorInfo = false;
            uut.TemperatureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
            uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            // Accuracy goes into ToleranceFullSpan, matching the FullSpan accuracy type set just
            // before, rather than into ToleranceLevelSelectedItem.
            uut.ToleranceFullSpan = (dIInstrument.TError.Errors[0].Tolerace as DISpanErrorTolerance).Accuracy;
            uut.RTDWireType = ConvertRTDWireType(gauge.Wire);

            List<DITPoint> dIPoints = null;
            if (dIInstrument.TestInfo != null)
                dIPoints = dIInstrument.TestInfo.ProcessSetting.TestPointList;

            List<UUTType> temperatureSignalTypes = new List<UUTType>();
            temperatureSignalTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            temperatureSignalTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            temperatureSignalTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            // Same three-type sensor lookup as in Initialize_ProcessProfile. The null-conditional
            // operator leaves TemperatureSensorTypeID null when no sub-type matches.
            uut.TemperatureSensorTypeID = temperatureSignalTypes.FirstOrDefault(t => t.Name == gauge.TSensorName)?.UUTTypeID;

            profile.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.CurrentUUTType);
            // The measure range comes from the UUT's input fields, which must already hold the
            // instrument's range.
            profile.TemperatureMeasureRange = new TemperatureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, Unit.Parse(uut.InputSignalUnit));

            if (dIPoints != null)
            {
                // A single enabled indicator item is created, and every test point goes into it.
                profile.TestItems = new List<TemperatureCalibrationItem>();
                TemperatureIndicatorCalibrationItem apItem = new TemperatureIndicatorCalibrationItem();
                apItem.IsEnable = true;
                apItem.Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                profile.TestItems.Add(apItem);

                for (int i = 0; i < dIPoints.Count; i++)
                {
                    if (dIPoints[i].SetValue >= 0)
                        positiveMeasurePointCount++;
                    else
                        negativeMeasurePointCount++;

                    // Points use uut.InputSignalUnit and are rounded to the input range digits,
                    // with sequence numbers starting at 1.
                    GeneralTemperatureTaskCalPointInfo cP = new GeneralTemperatureTaskCalPointInfo(dIPoints[i].SetValue.RoundDouble45(decimalDigits), uut.InputSignalUnit);
                    cP.SequenceNumber = i + 1;
                    apItem.Points.Add(cP);
                }
            }
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }

        /// <summary>
        /// Builds a temperature switch UUT with a single switch point, whose open or close state
        /// follows the instrument's set action.
        /// </summary>
        private void Initialize_TemperatureSwitchUUT(DIInstrument dIInstrument, ref UUT uut)
        {
            DITemperatureSwitch aTemperatureSwitch = dIInstrument as DITemperatureSwitch;

            int decimalDigits = dIInstrument.InputRange.Digits;
            var profile = new Pro_TemperatureSwitchCalibrationProfile();

            uut.SwitchSetPointRegulateType = RegulateType.UnRegulate;
            uut.SwitchDeadbandRegulateType = RegulateType.UnRegulate;

            // Sets tolerance, sensor type, input range and CJC before the switch point is built.
            Initialize_ProcessProfile(profile, uut, aTemperatureSwitch);

            uut.OutputSignalString = "";
            // With a NaN set point no switch point list is created, and the profile keeps its
            // defaults.
            if (!double.IsNaN(aTemperatureSwitch.SetPoint))
            {
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                if (dIInstrument.TestInfo != null && dIInstrument.TestInfo.ProcessSetting != null)
                    profile.Cycles = (int)dIInstrument.TestInfo.ProcessSetting.Repeats;
                profile.SwitchPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // The High control type passed here is replaced below according to the set action.
                ProNew_SwitchCalibrationPointInfo cP = new ProNew_SwitchCalibrationPointInfo(aTemperatureSwitch.SetPoint.RoundDouble45(decimalDigits), aTemperatureSwitch.DeadbandMin.RoundDouble45(decimalDigits), aTemperatureSwitch.DeadbandMax.RoundDouble45(decimalDigits), PressureSwitchSetPointControlType.High);
                cP.SequenceNumber = 1;
                cP.Unit = aTemperatureSwitch.InputRange.Unit.Name;
                // NormallyClose gives AlwaysClose with High control, and every other action gives
                // AlwaysOpen with Low control.
                cP.SwitchState = aTemperatureSwitch.SetActionType == SwitchSetActionType.NormallyClose ? SwitchSettingState.AlwaysClose : SwitchSettingState.AlwaysOpen;
                cP.Type = aTemperatureSwitch.SetActionType == SwitchSetActionType.NormallyClose ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                // The point goes into SwitchPoints, not Points.
                profile.SwitchPoints.Add(cP);
            }
            uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
        }
    }
}
