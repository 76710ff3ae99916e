/*
 * Loads the quick calibration settings into this view-model's bindable properties and writes them
 * back, using the shared GlobalParam.Instance as the meeting point. LoadAllSettings asks
 * GlobalParamDAO to load the stored calibration settings, then copies them group by group into the
 * page's properties. It also pushes the global calculation methods down into several instrument
 * families, and reports success or failure on reloads. Save copies the properties back into
 * GlobalParam in matching groups and asks GlobalParamDAO to persist them. The methods use an
 * isFirstLoad flag and the IsWaittingStatus busy flag.
 */
using System;

using System.Windows;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;

using Cal2.DomainModel.Uncertainty;
using Cal2.Metro;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;


namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region 快速校准设置

        /// <summary>
        /// 加载校准设置
        /// </summary>
        private void LoadAllSettings()
        {
            try
            {
                // Set before the DAO call so the busy state covers the whole load. The finally
                // block clears it again on both success and failure, so an exception does not
                // leave the page in the waiting state.
                IsWaittingStatus = true;
                // Must run first, because every assignment below reads GlobalParam.Instance; this
                // call is what makes them see the stored values rather than whatever the singleton
                // held before. If it throws, no property is touched and control goes straight to
                // the catch block.
                GlobalParamDAO.LoadCalibrationSettings();
                IsPreviewCalibrationDataFirst = GlobalParam.Instance.IsPreviewCalibrationDataFirst;
                IsOneWayCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;
                IsEnableNewUncertaintySystem = GlobalParam.Instance.IsEnableNewUncertaintySystem;
                IsAutoUploadRecordAfterCalibration = GlobalParam.Instance.IsAutoUploadRecordAfterCalibration;

                DefaultPressureUnit = GlobalParam.Instance.DefaultPressureUnit;
                DefaultTemperatureUnit = GlobalParam.Instance.DefaultTemperatureUnit;

                // Only these six number settings are cloned, so the page edits its own
                // NumberSetting objects and GlobalParam keeps the loaded ones until Save assigns
                // the copies back. The as cast yields null rather than throwing if a clone is not
                // a NumberSetting.
                ConsignationNoSetting = CloneHelper.CloneObject(GlobalParam.Instance.ConsignationNoSetting) as NumberSetting;
                FactoryNoSetting = CloneHelper.CloneObject(GlobalParam.Instance.FactoryNoSetting) as NumberSetting;
                SampleNoSetting = CloneHelper.CloneObject(GlobalParam.Instance.SampleNoSetting) as NumberSetting;
                ReserveNoOneSetting = CloneHelper.CloneObject(GlobalParam.Instance.ReserveNoOneSetting) as NumberSetting;
                ReserveNoTwoSetting = CloneHelper.CloneObject(GlobalParam.Instance.ReserveNoTwoSetting) as NumberSetting;
                DUTNoSetting = CloneHelper.CloneObject(GlobalParam.Instance.DUTNoSetting) as NumberSetting;

                //DialGauge
                DialAccuracyList = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
                // Each instrument family below follows the same pattern: built-in and custom
                // accuracy lists, certificate wording, set-point counts and, where the family has
                // them, an estimated accuracy list with its selected default. These values are
                // assigned directly, with no clone call like the one used for the number settings
                // above.
                DialCustomAccuracyList = GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList;
                DialWordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;

                // Dial gauges use a single SetPointNumber, copied as loaded with no range check in
                // this method.
                DialSetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;

                // The list is assigned before its selected default, and every family with an
                // estimated accuracy keeps that order, so the default is set only after the list
                // it is chosen from is in place.
                DialEstimatedAccuracyList = GlobalParam.Instance.DialPressureGauge.EstimatedAccuracyList;
                DialSelectedEstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                // This tolerance rounding mode is held for the dial gauge only; the general
                // set-point rounding mode is loaded separately further down.
                SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode = GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode;
                EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;

                // Four zero-point remarks, a pass and a fail text for each of the HasShotpin and
                // NoShotpin cases. They are copied as stored and Save writes them back unchanged.
                DialGaugeZeroPointDisplayAsText = GlobalParam.Instance.DialPressureGauge.ZeroPointDisplayAsText;
                DialGaugeHasShotpinZeroPointPassRemark = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                DialGaugeHasShotpinZeroPointFailRemark = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                DialGaugeNoShotpinZeroPointPassRemark = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
                DialGaugeNoShotpinZeroPointFailRemark = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;

                // Enable flag for the vacuum direction check; the threshold, control pressure and
                // remarks below are loaded whether or not it is set.
                IsEnableVacuumDirectionCheck = GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck;

                // Unlike its neighbours, the threshold passes through
                // NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold before it reaches the
                // property, so the page shows the normalized value rather than the raw stored one.
                // Save writes the property back as it stands, so after a save the stored value is
                // the normalized one.
                VacuumDirectionCheckPositiveUpperLimitThreshold
                    = NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold(
                        GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold);
                // Normalized the same way, and it must be assigned before the text line below,
                // which formats this property rather than the raw stored value.
                VacuumDirectionCheckControlPressure
                    = NormalizeVacuumDirectionCheckControlPressure(
                        GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure);
                // Text form of the control pressure, built from the already normalized number so
                // text and number agree. Save does not write this text back; only the numeric
                // VacuumDirectionCheckControlPressure reaches GlobalParam.
                VacuumDirectionCheckControlPressureText = DataConverter.DoubleToICString(VacuumDirectionCheckControlPressure);

                // Pass and fail remarks for the vacuum direction check, copied as stored with no
                // normalization.
                VacuumDirectionCheckPassRemark
                    = GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark;
                VacuumDirectionCheckFailRemark
                    = GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark;

                //PrecisionDialGauge
                PrecisionAccuracyList = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
                PrecisionCustomAccuracyList = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList;
                // The precision gauge carries a second accuracy table, Accuracy_300, with its own
                // built-in and custom lists next to the ordinary Accuracy pair. Save writes the
                // two pairs back to separate nested objects.
                Precision300AccuracyList = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList;
                Precision300CustomAccuracyList = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.CustomAccuracyList;
                PrecisionWordsOfCertificate = GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate;

                // Precision gauges use one SetPointNumber, whereas transmitters, digital gauges,
                // sensors, controllers and scanners below keep a separate set-point count per
                // accuracy class.
                PrecisionSetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber;

                PrecisionEstimatedAccuracyList = GlobalParam.Instance.PrecisionPressureGauge.EstimatedAccuracyList;
                PrecisionSelectedEstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;

                //Transmitter
                TransmitterAccuracyList = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
                TransmitterCustomAccuracyList = GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList;
                TransmitterWordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;

                // Transmitters keep two set-point counts, one for each accuracy class named in the
                // property, in place of a single SetPointNumber.
                TransmitterZeroPointOneAccuracySetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                TransmitterZeroPointTwoAccuracySetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                //DigitalGauge
                DigitalAccuracyList = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;
                DigitalCustomAccuracyList = GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList;
                DigitalWordsOfCertificate = GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate;

                // Digital gauges pair each of their two set-point counts with a matching cycle
                // count, giving four values. The pressure scanner block further down uses the same
                // layout.
                DigitalZeroPointZeroFiveAccuracySetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                DigitalZeroPointOneAccuracySetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                DigitalZeroPointZeroFiveAccuracyCycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles;
                DigitalZeroPointOneAccuracyCycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles;

                // Stability options: whether stability is checked for the accuracy named in the
                // property, the DigitalStabliltyIsStandardTestMethod choice, and the two notes
                // StabilityNoteFirst and StabilityNoteAdjusted, all copied as stored.
                DigitalIsCheckStabilityBelowZeroPointZeroFive = GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive;
                DigitalStabliltyIsStandardTestMethod = GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod;
                DigitalStabilityNoteFirst = GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst;
                DigitalStabilityNoteAdjusted = GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted;

                // This barometer switch lives on the digital gauge settings and is separate from
                // the DigitalBarometer family loaded further down.
                DigitalEnableBarometerCalibrationAndAdjustment = GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment;

                //Switch
                SwitchAccuracyList = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
                SwitchCustomAccuracyList = GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList;
                SwitchWordsOfCertificate = GlobalParam.Instance.PressureSwitch.WordsOfCertificate;

                // Switches have no set-point count here. Instead they carry two behaviour flags,
                // IsControlWorkPressure and IsOnlyShowOriginalData.
                IsControlWorkPressure = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;
                IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;

                //Sensor
                PressureSensorAccuracyList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
                PressureSensorCustomAccuracyList = GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList;
                PressureSensorWordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;

                // Sensors, like controllers and scanners, split the set-point count by the two
                // accuracy classes in the property names.
                PressureSensorZeroPointZeroFiveAccuracySetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber;
                PressureSensorZeroPointOneAccuracySetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber;
                //Controller
                PressureControllerAccuracyList = GlobalParam.Instance.PressureController.Accuracy.AccuracyList;
                PressureControllerCustomAccuracyList = GlobalParam.Instance.PressureController.Accuracy.CustomAccuracyList;
                PressureControllerWordsOfCertificate = GlobalParam.Instance.PressureController.WordsOfCertificate;

                PressureControllerZeroPointZeroFiveAccuracySetPointNumber = GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber;
                PressureControllerZeroPointOneAccuracySetPointNumber = GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber;
                //Sphygmomanometer
                SphygmomanometerAccuracyList = GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList;
                SphygmomanometerCustomAccuracyList = GlobalParam.Instance.Sphygmomanometer.Accuracy.CustomAccuracyList;
                SphygmomanometerWordsOfCertificate = GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate;

                // The sphygmomanometer, locomotive gauge and regulator families each keep a single
                // set-point count together with an estimated accuracy list and its default.
                SphygmomanometerSetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber;

                SphygmomanometerEstimatedAccuracyList = GlobalParam.Instance.Sphygmomanometer.EstimatedAccuracyList;
                SphygmomanometerSelectedEstimatedAccuracy = GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy;
                //LocomotiveGauge
                LocomotivePressureGaugeAccuracyList = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList;
                LocomotivePressureGaugeCustomAccuracyList = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.CustomAccuracyList;
                LocomotivePressureGaugeWordsOfCertificate = GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate;

                LocomotivePressureGaugeSetPointNumber = GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber;

                LocomotivePressureGaugeEstimatedAccuracyList = GlobalParam.Instance.LocomotivePressureGauge.EstimatedAccuracyList;
                LocomotivePressureGaugeSelectedEstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
                //IPConverter
                IPConvertersAccuracyList = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList;
                IPConvertersCustomAccuracyList = GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList;
                IPConvertersWordsOfCertificate = GlobalParam.Instance.IPConverters.WordsOfCertificate;

                // IP converters have a set-point count but no estimated accuracy list in these
                // settings.
                IPConvertersSetPointNumber = GlobalParam.Instance.IPConverters.SetPointNumber;
                //Regulator
                RegulatorAccuracyList = GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList;
                RegulatorCustomAccuracyList = GlobalParam.Instance.PressureRegulator.Accuracy.CustomAccuracyList;
                RegulatorWordsOfCertificate = GlobalParam.Instance.PressureRegulator.WordsOfCertificate;

                RegulatorSetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                RegulatorEstimatedAccuracyList = GlobalParam.Instance.PressureRegulator.EstimatedAccuracyList;
                RegulatorSelectedEstimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
                //RegulatorWithFlowmeter
                RegulatorWithFlowmeterAccuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList;
                // This family holds two accuracy pairs: Accuracy for the regulator side and
                // AccuracyFlowmeter for the flowmeter side, each with built-in and custom lists.
                RegulatorWithFlowmeterCustomAccuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.CustomAccuracyList;

                FlowmeterAccuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.AccuracyList;
                FlowmeterCustomAccuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.CustomAccuracyList;

                RegulatorWithFlowmeterWordsOfCertificate = GlobalParam.Instance.PressureRegulatorWithFlowmeter.WordsOfCertificate;

                RegulatorWithFlowmeterSetPointNumber = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber;
                // Read from SetPointNumberFlowmeter on the same object, so this family has two
                // independent set-point counts, and Save writes each back to its own property.
                FlowmeterSetPointNumber = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter;
                RegulatorWithFlowmeterEstimatedAccuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.EstimatedAccuracyList;
                RegulatorWithFlowmeterSelectedEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;

                // A second estimated accuracy list and default for the flowmeter, kept apart from
                // the regulator's pair just above.
                FlowmeterEstimatedAccuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowmeterEstimatedAccuracyList;
                FlowmeterSelectedEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;

                //FlowMediumDensity
                MediumDensityList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList;
                // Built-in and custom medium density lists, nested under FlowMediumDensity of the
                // regulator-with-flowmeter settings; no other family has them.
                MediumDensityCustomList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.CustomMediumDensityList;

                //AneroidBarometer
                AneroidBarometerSetPointNumber = GlobalParam.Instance.AneroidBarometer.SetPointNumber;
                // The aneroid barometer has no accuracy lists here, only a set-point count,
                // certificate wording and an estimated accuracy list with default.
                AneroidBarometerWordsOfCertificate = GlobalParam.Instance.AneroidBarometer.WordsOfCertificate;
                AneroidBarometerEstimatedAccuracyList = GlobalParam.Instance.AneroidBarometer.EstimatedAccuracyList;
                AneroidBarometerSelectedEstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;

                //DigitalBarometer
                DigitalBarometerAccuracyList = GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList;
                // The digital barometer loads accuracy lists, wording and one set-point count but
                // no estimated accuracy list.
                DigitalBarometerCustomAccuracyList = GlobalParam.Instance.DigitalBarometer.Accuracy.CustomAccuracyList;
                DigitalBarometerWordsOfCertificate = GlobalParam.Instance.DigitalBarometer.WordsOfCertificate;
                DigitalBarometerSetPointNumber = GlobalParam.Instance.DigitalBarometer.SetPointNumber;

                //AtmosphericPressureSensor
                AtmosphericPressureSensorAccuracyList = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList;
                AtmosphericPressureSensorCustomAccuracyList = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.CustomAccuracyList;
                // The property name drops the word Words but it holds the atmospheric sensor's
                // WordsOfCertificate, and Save maps it back to the same field. The blood pressure
                // simulator below is named the same way.
                AtmosphericPressureSensorOfCertificate = GlobalParam.Instance.AtmosphericPressureSensor.WordsOfCertificate;

                AtmosphericPressureSensorSetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;

                //PressureScanner
                PressureScannerAccuracyList = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;
                PressureScannerCustomAccuracyList = GlobalParam.Instance.PressureScanner.Accuracy.CustomAccuracyList;
                PressureScannerWordsOfCertificate = GlobalParam.Instance.PressureScanner.WordsOfCertificate;

                // Scanner set-point and cycle counts follow the digital gauge's four-value layout,
                // one count and one cycle number per accuracy class.
                PressureScannerZeroPointZeroFiveAccuracySetPointNumber
                    = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber;
                PressureScannerZeroPointOneAccuracySetPointNumber
                    = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                PressureScannerZeroPointZeroFiveAccuracyCycles
                    = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles;
                PressureScannerZeroPointOneAccuracyCycles
                    = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles;

                //BloodPressureSimulator
                BloodPressureSimulatorOfCertificate = GlobalParam.Instance.BloodPressureSimulator.WordsOfCertificate;
                // The blood pressure simulator loads only wording and a set-point count, with no
                // accuracy lists.
                BloodPressureSimulatorSetPointNumber = GlobalParam.Instance.BloodPressureSimulator.SetPointNumber;

                // These three global methods are read before the two blocks below, which use the
                // first two. CalculationMethodOfDiffRange is only held on the page and is not
                // pushed into any family.
                CalculationMethod = GlobalParam.Instance.CalculationMethod;
                CalculationMethodAboutNotTappedValue = GlobalParam.Instance.CalculationMethodAboutNotTappedValue;
                CalculationMethodOfDiffRange = GlobalParam.Instance.CalculationMethodOfDiffRange;

                // Runs after CalculationMethod is read back from GlobalParam above, so the value
                // pushed to every instrument type is the one just loaded. Switch, sensor,
                // regulator-with-flowmeter and digital barometer families outside this list keep
                // their own stored method. None means no choice was made, and the per-type values
                // are then left as loaded.
                if (CalculationMethod != CalculationMethod.None)
                {
                    // This writes into GlobalParam itself, not into page properties, so loading
                    // changes global state; the change reaches storage only when Save later calls
                    // SaveCalibrationSettings. A chained assignment runs from the right and each
                    // link takes the assigned value, so every family in the chain ends up with
                    // exactly CalculationMethod, whatever its getter returns.
                    GlobalParam.Instance.DialPressureGauge.CalculationMethod
                        = GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod
                        = GlobalParam.Instance.DigitalPressureGauge.CalculationMethod
                        = GlobalParam.Instance.PressureTransmitter.CalculationMethod
                        = GlobalParam.Instance.PressureController.CalculationMethod
                        = GlobalParam.Instance.Sphygmomanometer.CalculationMethod
                        = GlobalParam.Instance.PressureRegulator.CalculationMethod
                        = GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod
                        = GlobalParam.Instance.IPConverters.CalculationMethod
                        = GlobalParam.Instance.AneroidBarometer.CalculationMethod
                        = GlobalParam.Instance.DigitalBarometer.CalculationMethod
                        = CalculationMethod;

                    // Separate statements with the same effect as the chain above; a family that
                    // should follow the global method needs a line in this block.
                    GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod
                        = CalculationMethod;
                    GlobalParam.Instance.PressureScanner.CalculationMethod = CalculationMethod;
                    GlobalParam.Instance.BloodPressureSimulator.CalculationMethod = CalculationMethod;
                }

                // Same rule as the block above: the loaded value is applied to the four dial-type
                // families. A value of None leaves their stored settings untouched.
                if (CalculationMethodAboutNotTappedValue != CalculationMethodAboutNotTappedReadingError.None)
                {
                    // Chained like the block above, so all four receive the identical value;
                    // families not named here, such as transmitters or digital gauges, are never
                    // given it by this code.
                    GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue
                        = GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue
                        = GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue
                        = GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue
                        = CalculationMethodAboutNotTappedValue;
                }

                // The 90 to 100 percent range options and the format choices below are plain
                // copies, with no normalization and no propagation into families.
                RangeOf90To100PercentNotDownGradeCalculate = GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate;
                PointAt90PercentWithinRangeOf90To100Percent = GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent;
                // General set-point rounding mode, distinct from the dial-only tolerance rounding
                // mode loaded earlier.
                SelectedSetPointDecimalDigitsRoundingOffMode = GlobalParam.Instance.SetPointDecimalDigitsRoundingOffMode;
                SelectedNumericalSymbolType = GlobalParam.Instance.SetIndicationErrorNumericalSymbolType;

                EnableAbsoluteValueOfTappedChang = GlobalParam.Instance.EnableAbsoluteValueOfTappedChang;
                EnablePositiveErrorWithPlusSign = GlobalParam.Instance.EnablePositiveErrorWithPlusSign;

                // Workflow flags follow; each is a straight copy that Save writes back to the
                // GlobalParam property of the same name.
                IsAutoStartTestProgram = GlobalParam.Instance.IsAutoStartTestProgram;
                AutoSetPressureCalProfile = GlobalParam.Instance.AutoSetPressureCalProfile;
                IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;

                IsEnableSharedREFAndCJC = GlobalParam.Instance.IsEnableSharedREFAndCJC;
                IsFoolCalibrationMode = GlobalParam.Instance.IsFoolCalibrationMode;
                IsEnableCoefficient = GlobalParam.Instance.IsEnableCoefficient;
                IsGroupByTask = GlobalParam.Instance.IsGroupByTask;
                IsAutoGetReferenceParameters = GlobalParam.Instance.IsAutoGetReferenceParameters;
                IsEnableTemperatureRecordResetDefault
                    = GlobalParam.Instance.IsEnableTemperatureRecordResetDefault;

                // Last value copied. Because the two methods map properties by hand, a new setting
                // on the page needs a matching line here and one in Save.
                IsEnableTaskSync = GlobalParam.Instance.IsEnableTaskSync;

                // isFirstLoad is cleared when the first call finishes, so the initial load stays
                // silent and only later reloads show a result message.
                if(!isFirstLoad)
                {
                    // Shown through DispatcherInvoke rather than called directly, with the
                    // localized information title and the reload-successful text.
                    DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowInfo(
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RELOADSUCCESSFUL"));
                    }));
                }
            }
            catch(Exception ex)
            {
                // Properties assigned before the failing line already hold new values, while later
                // ones keep their old ones, so a failed reload can leave the page partly updated.
                // If the DAO load itself failed, nothing on the page changed.
                ExceptionHelper.HandleException(ex);

                // Same first-load rule as the success path: a failed first load is reported only
                // through HandleException, while a failed reload also shows the reload-failed
                // message.
                if(!isFirstLoad)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowInfo(
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RELOADFAILED"));
                    }));
                }
            }
            finally
            {
                // Runs after both the success and the failure path, so the busy state does not
                // outlive the call.
                IsWaittingStatus = false;
                // Cleared even when the load failed, so a failed first load does not make the next
                // call silent.
                isFirstLoad = false;
            }
        }
        /// <summary>
        /// Saves the calibration settings: writes the values on the screen back into <see cref="GlobalParam"/> (the
        /// settings <see cref="LoadAllSettings"/> reads) and stores them through
        /// <see cref="GlobalParamDAO.SaveCalibrationSettings"/>.
        /// </summary>
        private void Save()
        {
            // Unlike LoadAllSettings, Save neither sets IsWaittingStatus nor shows a result
            // message; on failure the only signal is ExceptionHelper.HandleException.
            try
            {
                // The assignments mirror LoadAllSettings group by group and in the same order.
                // Keeping the two lists aligned is what lets a load followed by a save carry each
                // value through unchanged.
                GlobalParam.Instance.IsPreviewCalibrationDataFirst = IsPreviewCalibrationDataFirst;
                GlobalParam.Instance.IsOneWayCalRoundTrip = IsOneWayCalRoundTrip;
                GlobalParam.Instance.IsEnableNewUncertaintySystem = IsEnableNewUncertaintySystem;
                GlobalParam.Instance.IsAutoUploadRecordAfterCalibration = IsAutoUploadRecordAfterCalibration;
                GlobalParam.Instance.DefaultPressureUnit = DefaultPressureUnit;
                GlobalParam.Instance.DefaultTemperatureUnit = DefaultTemperatureUnit;
                // The page's cloned NumberSetting objects are handed to GlobalParam here with no
                // further clone call. The next LoadAllSettings gives the page fresh copies again.
                GlobalParam.Instance.ConsignationNoSetting = ConsignationNoSetting;
                GlobalParam.Instance.FactoryNoSetting = FactoryNoSetting;
                GlobalParam.Instance.SampleNoSetting = SampleNoSetting;
                GlobalParam.Instance.ReserveNoOneSetting = ReserveNoOneSetting;
                GlobalParam.Instance.ReserveNoTwoSetting = ReserveNoTwoSetting;
                GlobalParam.Instance.DUTNoSetting = DUTNoSetting;
                // Lists, wording and counts return to the same nested objects they were read from,
                // for example DialAccuracyList to DialPressureGauge.Accuracy.AccuracyList.
                GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList = DialAccuracyList;
                GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList = DialCustomAccuracyList;
                GlobalParam.Instance.DialPressureGauge.WordsOfCertificate = DialWordsOfCertificate;
                GlobalParam.Instance.DialPressureGauge.SetPointNumber = DialSetPointNumber;
                GlobalParam.Instance.DialPressureGauge.EstimatedAccuracyList = DialEstimatedAccuracyList;
                GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy = DialSelectedEstimatedAccuracy;
                GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode = SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode;
                GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier = EnableScaleMultiplier;
                GlobalParam.Instance.DialPressureGauge.ZeroPointDisplayAsText = DialGaugeZeroPointDisplayAsText;
                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark = DialGaugeHasShotpinZeroPointPassRemark;
                GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark = DialGaugeHasShotpinZeroPointFailRemark;
                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark = DialGaugeNoShotpinZeroPointPassRemark;
                GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark = DialGaugeNoShotpinZeroPointFailRemark;
                GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck = IsEnableVacuumDirectionCheck;
                // Saved without calling the Normalize methods again. A value normalized on load is
                // stored normalized, while a value changed on the page is stored as the property
                // holds it.
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold = VacuumDirectionCheckPositiveUpperLimitThreshold;
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure = VacuumDirectionCheckControlPressure;
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark = VacuumDirectionCheckPassRemark;
                GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark = VacuumDirectionCheckFailRemark;
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList = PrecisionAccuracyList;
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList = PrecisionCustomAccuracyList;
                // The Accuracy_300 pair goes to its own nested object, so the two precision tables
                // do not overwrite each other.
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList = Precision300AccuracyList;
                GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.CustomAccuracyList = Precision300CustomAccuracyList;
                GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate = PrecisionWordsOfCertificate;
                GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber = PrecisionSetPointNumber;
                GlobalParam.Instance.PrecisionPressureGauge.EstimatedAccuracyList = PrecisionEstimatedAccuracyList;
                GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy = PrecisionSelectedEstimatedAccuracy;
                GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList = TransmitterAccuracyList;
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList = TransmitterCustomAccuracyList;
                GlobalParam.Instance.PressureTransmitter.WordsOfCertificate = TransmitterWordsOfCertificate;
                GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber = TransmitterZeroPointOneAccuracySetPointNumber;
                GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber = TransmitterZeroPointTwoAccuracySetPointNumber;
                GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList = DigitalAccuracyList;
                GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList = DigitalCustomAccuracyList;
                GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate = DigitalWordsOfCertificate;
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber = DigitalZeroPointZeroFiveAccuracySetPointNumber;
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber = DigitalZeroPointOneAccuracySetPointNumber;
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles = DigitalZeroPointZeroFiveAccuracyCycles;
                GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles = DigitalZeroPointOneAccuracyCycles;
                // Stability settings are written back in the same four-field group they were
                // loaded in, followed by the barometer switch.
                GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive = DigitalIsCheckStabilityBelowZeroPointZeroFive;
                GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod = DigitalStabliltyIsStandardTestMethod;
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst = DigitalStabilityNoteFirst;
                GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted = DigitalStabilityNoteAdjusted;
                GlobalParam.Instance.DigitalPressureGauge.DigitalEnableBarometerCalibrationAndAdjustment = DigitalEnableBarometerCalibrationAndAdjustment;
                GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList = SwitchAccuracyList;
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList = SwitchCustomAccuracyList;
                GlobalParam.Instance.PressureSwitch.WordsOfCertificate = SwitchWordsOfCertificate;
                GlobalParam.Instance.PressureSwitch.IsControlWorkPressure = IsControlWorkPressure;
                GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData = IsOnlyShowOriginalData;
                GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList = PressureSensorAccuracyList;
                GlobalParam.Instance.PressureSensor.Accuracy.CustomAccuracyList = PressureSensorCustomAccuracyList;
                GlobalParam.Instance.PressureSensor.WordsOfCertificate = PressureSensorWordsOfCertificate;
                GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber = PressureSensorZeroPointZeroFiveAccuracySetPointNumber;
                GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber = PressureSensorZeroPointOneAccuracySetPointNumber;
                GlobalParam.Instance.PressureController.Accuracy.AccuracyList = PressureControllerAccuracyList;
                GlobalParam.Instance.PressureController.Accuracy.CustomAccuracyList = PressureControllerCustomAccuracyList;
                GlobalParam.Instance.PressureController.WordsOfCertificate = PressureControllerWordsOfCertificate;
                GlobalParam.Instance.PressureController.ZeroPointZeroFiveAccuracySetPointNumber = PressureControllerZeroPointZeroFiveAccuracySetPointNumber;
                GlobalParam.Instance.PressureController.ZeroPointOneAccuracySetPointNumber = PressureControllerZeroPointOneAccuracySetPointNumber;
                GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList = SphygmomanometerAccuracyList;
                GlobalParam.Instance.Sphygmomanometer.Accuracy.CustomAccuracyList = SphygmomanometerCustomAccuracyList;
                GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate = SphygmomanometerWordsOfCertificate;
                GlobalParam.Instance.Sphygmomanometer.SetPointNumber = SphygmomanometerSetPointNumber;
                GlobalParam.Instance.Sphygmomanometer.EstimatedAccuracyList = SphygmomanometerEstimatedAccuracyList;
                GlobalParam.Instance.Sphygmomanometer.DefaultEstimatedAccuracy = SphygmomanometerSelectedEstimatedAccuracy;
                GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList = LocomotivePressureGaugeAccuracyList;
                GlobalParam.Instance.LocomotivePressureGauge.Accuracy.CustomAccuracyList = LocomotivePressureGaugeCustomAccuracyList;
                GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate = LocomotivePressureGaugeWordsOfCertificate;
                GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber = LocomotivePressureGaugeSetPointNumber;
                GlobalParam.Instance.LocomotivePressureGauge.EstimatedAccuracyList = LocomotivePressureGaugeEstimatedAccuracyList;
                GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy = LocomotivePressureGaugeSelectedEstimatedAccuracy;
                GlobalParam.Instance.IPConverters.Accuracy.AccuracyList = IPConvertersAccuracyList;
                GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList = IPConvertersCustomAccuracyList;
                GlobalParam.Instance.IPConverters.WordsOfCertificate = IPConvertersWordsOfCertificate;
                GlobalParam.Instance.IPConverters.SetPointNumber = IPConvertersSetPointNumber;
                GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList = RegulatorAccuracyList;
                GlobalParam.Instance.PressureRegulator.Accuracy.CustomAccuracyList = RegulatorCustomAccuracyList;
                GlobalParam.Instance.PressureRegulator.WordsOfCertificate = RegulatorWordsOfCertificate;
                GlobalParam.Instance.PressureRegulator.SetPointNumber = RegulatorSetPointNumber;
                GlobalParam.Instance.PressureRegulator.EstimatedAccuracyList = RegulatorEstimatedAccuracyList;
                GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy = RegulatorSelectedEstimatedAccuracy;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList = RegulatorWithFlowmeterAccuracyList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.CustomAccuracyList = RegulatorWithFlowmeterCustomAccuracyList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.AccuracyList = FlowmeterAccuracyList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.CustomAccuracyList = FlowmeterCustomAccuracyList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.WordsOfCertificate = RegulatorWithFlowmeterWordsOfCertificate;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber = RegulatorWithFlowmeterSetPointNumber;
                // The flowmeter count returns to SetPointNumberFlowmeter, not to SetPointNumber,
                // matching the load side.
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter = FlowmeterSetPointNumber;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.EstimatedAccuracyList = RegulatorWithFlowmeterEstimatedAccuracyList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy = RegulatorWithFlowmeterSelectedEstimatedAccuracy;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowmeterEstimatedAccuracyList = FlowmeterEstimatedAccuracyList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy = FlowmeterSelectedEstimatedAccuracy;
                // Medium density lists return to FlowMediumDensity under the
                // regulator-with-flowmeter settings.
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList = MediumDensityList;
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.CustomMediumDensityList = MediumDensityCustomList;
                GlobalParam.Instance.AneroidBarometer.SetPointNumber = AneroidBarometerSetPointNumber;
                GlobalParam.Instance.AneroidBarometer.WordsOfCertificate = AneroidBarometerWordsOfCertificate;
                GlobalParam.Instance.AneroidBarometer.EstimatedAccuracyList = AneroidBarometerEstimatedAccuracyList;
                GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy = AneroidBarometerSelectedEstimatedAccuracy;
                GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList = DigitalBarometerAccuracyList;
                GlobalParam.Instance.DigitalBarometer.Accuracy.CustomAccuracyList = DigitalBarometerCustomAccuracyList;
                GlobalParam.Instance.DigitalBarometer.WordsOfCertificate = DigitalBarometerWordsOfCertificate;
                GlobalParam.Instance.DigitalBarometer.SetPointNumber = DigitalBarometerSetPointNumber;
                GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList = AtmosphericPressureSensorAccuracyList;
                GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.CustomAccuracyList = AtmosphericPressureSensorCustomAccuracyList;
                // AtmosphericPressureSensorOfCertificate maps back to WordsOfCertificate, as on
                // load; BloodPressureSimulatorOfCertificate below does the same.
                GlobalParam.Instance.AtmosphericPressureSensor.WordsOfCertificate = AtmosphericPressureSensorOfCertificate;
                GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber = AtmosphericPressureSensorSetPointNumber;
                GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList = PressureScannerAccuracyList;
                GlobalParam.Instance.PressureScanner.Accuracy.CustomAccuracyList = PressureScannerCustomAccuracyList;
                GlobalParam.Instance.PressureScanner.WordsOfCertificate = PressureScannerWordsOfCertificate;
                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber = PressureScannerZeroPointZeroFiveAccuracySetPointNumber;
                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber = PressureScannerZeroPointOneAccuracySetPointNumber;
                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles = PressureScannerZeroPointZeroFiveAccuracyCycles;
                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles = PressureScannerZeroPointOneAccuracyCycles;
                GlobalParam.Instance.BloodPressureSimulator.WordsOfCertificate = BloodPressureSimulatorOfCertificate;
                GlobalParam.Instance.BloodPressureSimulator.SetPointNumber = BloodPressureSimulatorSetPointNumber;
                // Only the global method is stored here. The per-family copies are set from it in
                // LoadAllSettings, so until the next load the family values in GlobalParam still
                // hold what the last load gave them. The same holds for
                // CalculationMethodAboutNotTappedValue on the next line.
                GlobalParam.Instance.CalculationMethod = CalculationMethod;
                GlobalParam.Instance.CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedValue;
                GlobalParam.Instance.CalculationMethodOfDiffRange = CalculationMethodOfDiffRange;
                GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate = RangeOf90To100PercentNotDownGradeCalculate;
                GlobalParam.Instance.PointAt90PercentWithinRangeOf90To100Percent = PointAt90PercentWithinRangeOf90To100Percent;
                GlobalParam.Instance.SetPointDecimalDigitsRoundingOffMode = SelectedSetPointDecimalDigitsRoundingOffMode;
                GlobalParam.Instance.SetIndicationErrorNumericalSymbolType = SelectedNumericalSymbolType;
                GlobalParam.Instance.EnableAbsoluteValueOfTappedChang = EnableAbsoluteValueOfTappedChang;
                GlobalParam.Instance.EnablePositiveErrorWithPlusSign = EnablePositiveErrorWithPlusSign;
                GlobalParam.Instance.IsAutoStartTestProgram = IsAutoStartTestProgram;
                GlobalParam.Instance.AutoSetPressureCalProfile = AutoSetPressureCalProfile;
                GlobalParam.Instance.IsSupportExportCalculationProcess = IsSupportExportCalculationProcess;
                GlobalParam.Instance.IsEnableSharedREFAndCJC = IsEnableSharedREFAndCJC;
                GlobalParam.Instance.IsFoolCalibrationMode = IsFoolCalibrationMode;
                GlobalParam.Instance.IsEnableCoefficient = IsEnableCoefficient;
                GlobalParam.Instance.IsGroupByTask = IsGroupByTask;
                GlobalParam.Instance.IsAutoGetReferenceParameters = IsAutoGetReferenceParameters;
                GlobalParam.Instance.IsEnableTemperatureRecordResetDefault = IsEnableTemperatureRecordResetDefault;
                // Every assignment must come before the DAO call below, which stores the
                // calibration settings from GlobalParam.
                GlobalParam.Instance.IsEnableTaskSync = IsEnableTaskSync;

                // Persists what GlobalParam now holds. If any assignment above throws, this call
                // is skipped and nothing is stored, though GlobalParam keeps the values already
                // assigned.
                GlobalParamDAO.SaveCalibrationSettings();
            }
            catch (Exception ex)
            {
                // The exception is handed to ExceptionHelper and not rethrown, so the caller
                // cannot tell from Save itself whether the settings were stored.
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
