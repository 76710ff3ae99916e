/*
 * Declares the key strings for calibration settings, one static class per instrument type plus
 * KeyKindGlobal for settings that belong to no single type. Each value is spelled exactly like its
 * constant's name. Shared names such as CalculationMethod, SetPointNumber and WordsOfCertificate
 * repeat across classes with identical strings, so a key string alone does not show which class it
 * came from. Each class lists only the keys its type uses, and both classes and members are in
 * alphabetical order. These are const fields, so C# copies their values into every assembly that
 * uses them at compile time, and a changed value reaches those callers only after they are
 * rebuilt.
 */
namespace Cal2.DataAccess
{
    /// <summary>
    /// The setting keys (SystemSet.Tag) of the calibration settings, one class for each sub-type of
    /// CategoryCalSettingsKind. The values are the names under which the settings are saved.
    /// </summary>
    public static class KeyKindAneroidBarometer
    {
        /// <summary>
        /// Aneroid barometers have EstimatedAccuracy but no CustomAccuracyList or DefaultAccuracy
        /// key. The settings view model likewise loads only an estimated-accuracy list and its
        /// default for this type, with no accuracy table.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        /// <summary>
        /// The value must match the saved name character for character. ReferenceValueRoundMehtod
        /// and WordsOfCertificate appear with the same strings in every instrument class here, and
        /// in none of them is either spelled differently; KeyKindGlobal has neither.
        /// </summary>
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        /// <summary>
        /// SetPointNumber is a single set-point count. The digital pressure gauge, controller,
        /// scanner and transmitter classes have no SetPointNumber and use per-accuracy-class
        /// ZeroPoint…SetPointNumber keys instead, and the switch class has no set-point key at all.
        /// </summary>
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the AtmosphericPressureSensor settings.
    /// </summary>
    public static class KeyKindAtmosphericPressureSensor
    {
        /// <summary>
        /// The same five keys as KeyKindDigitalBarometer and KeyKindIPConverters:
        /// CustomAccuracyList takes the place that EstimatedAccuracy has in the aneroid class.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the BloodPressureSimulator settings.
    /// </summary>
    public static class KeyKindBloodPressureSimulator
    {
        /// <summary>
        /// The smallest instrument set, with no accuracy key at all. The settings view model reads
        /// only certificate words and the set-point count for this type, and it sets the type's
        /// calculation method only when it copies CalculationMethod to every type on reload.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the DialPressureGauge settings.
    /// </summary>
    public static class KeyKindDialPressureGauge
    {
        /// <summary>
        /// The largest instrument set. Beyond the shared keys it holds the default and estimated
        /// accuracy, the recognizer accuracy pair, tolerance rounding, the scale multiplier, and
        /// two feature groups: zero-point display with its remarks, and the vacuum direction check.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        /// <summary>
        /// CalculationMethodAboutNotTappedValue exists only in the dial, locomotive, precision,
        /// regulator and regulator-with-flowmeter classes. KeyKindGlobal holds the global
        /// counterpart under the different name CalculationMethodAboutNotTappedValueSetting.
        /// </summary>
        public const string CalculationMethodAboutNotTappedValue = "CalculationMethodAboutNotTappedValue";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string DefaultAccuracy = "DefaultAccuracy";
        public const string EnableScaleMultiplier = "EnableScaleMultiplier";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        /// <summary>
        /// Four separate remark keys cover each combination of shotpin present or absent and pass
        /// or fail. The view model loads each one into its own field, so none of them is derived
        /// from another.
        /// </summary>
        public const string HasShotpinZeroPointFailRemark = "HasShotpinZeroPointFailRemark";
        public const string HasShotpinZeroPointPassRemark = "HasShotpinZeroPointPassRemark";
        /// <summary>
        /// Vacuum direction check group: an on/off flag, two numeric values (the control pressure
        /// and the positive upper-limit threshold), and a pass remark and a fail remark. On load,
        /// the view model passes the two numeric values through normalizing helpers and takes the
        /// flag and remarks as stored.
        /// </summary>
        public const string IsEnableVacuumDirectionCheck = "IsEnableVacuumDirectionCheck";
        public const string NoShotpinZeroPointFailRemark = "NoShotpinZeroPointFailRemark";
        public const string NoShotpinZeroPointPassRemark = "NoShotpinZeroPointPassRemark";
        /// <summary>
        /// RecognizerEstimatedAccuracy and its Enabled flag form a pair, and the same pair appears
        /// with identical strings in the locomotive and precision classes.
        /// </summary>
        public const string RecognizerEstimatedAccuracy = "RecognizerEstimatedAccuracy";
        public const string RecognizerEstimatedAccuracyEnabled = "RecognizerEstimatedAccuracyEnabled";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        /// <summary>
        /// GlobalParam's dial gauge settings use this same property name, but the view model loads
        /// it into SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode. Searching by the
        /// view-model property name therefore will not find this key.
        /// </summary>
        public const string ToleranceDecimalDigitsRoundingOffMode = "ToleranceDecimalDigitsRoundingOffMode";
        public const string VacuumDirectionCheckControlPressure = "VacuumDirectionCheckControlPressure";
        public const string VacuumDirectionCheckFailRemark = "VacuumDirectionCheckFailRemark";
        public const string VacuumDirectionCheckPassRemark = "VacuumDirectionCheckPassRemark";
        public const string VacuumDirectionCheckPositiveUpperLimitThreshold = "VacuumDirectionCheckPositiveUpperLimitThreshold";
        public const string WordsOfCertificate = "WordsOfCertificate";
        public const string ZeroPointDisplayAsText = "ZeroPointDisplayAsText";
    }

    /// <summary>
    /// The keys of the DigitalBarometer settings.
    /// </summary>
    public static class KeyKindDigitalBarometer
    {
        /// <summary>
        /// Unlike KeyKindDigitalPressureGauge, the digital barometer keeps one SetPointNumber
        /// rather than counts per accuracy class.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the DigitalPressureGauge settings.
    /// </summary>
    public static class KeyKindDigitalPressureGauge
    {
        /// <summary>
        /// This class has no SetPointNumber. Set-point counts and cycle counts are kept per
        /// accuracy class (ZeroPointOne and ZeroPointZeroFive), next to the stability notes and the
        /// barometer calibration flag.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string DigitalEnableBarometerCalibrationAndAdjustment = "DigitalEnableBarometerCalibrationAndAdjustment";
        /// <summary>
        /// The ZeroPointZeroFive cycle count is stored under a Digital-prefixed name, while the
        /// ZeroPointOne cycle count is not. The view model reads them as
        /// ZeroPointZeroFiveAccuracyCycles and ZeroPointOneAccuracyCycles on GlobalParam, so the
        /// key strings cannot be derived from the property names.
        /// </summary>
        public const string DigitalZeroPointZeroFiveAccuracyCycles = "DigitalZeroPointZeroFiveAccuracyCycles";
        /// <summary>
        /// The key reads Under where the GlobalParam property loaded by the settings view model
        /// reads Below (IsCheckStabilityBelowZeroPointZeroFive), so a text search for one name will
        /// not find the other.
        /// </summary>
        public const string IsCheckStabilityUnderZeroPointZeroFive = "IsCheckStabilityUnderZeroPointZeroFive";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string StabilityNoteAdjusted = "StabilityNoteAdjusted";
        public const string StabilityNoteFirst = "StabilityNoteFirst";
        public const string WordsOfCertificate = "WordsOfCertificate";
        public const string ZeroPointOneAccuracyCycles = "ZeroPointOneAccuracyCycles";
        public const string ZeroPointOneAccuracySetPointNumber = "ZeroPointOneAccuracySetPointNumber";
        public const string ZeroPointZeroFiveAccuracySetPointNumber = "ZeroPointZeroFiveAccuracySetPointNumber";
    }

    /// <summary>
    /// The keys of the Global settings.
    /// </summary>
    public static class KeyKindGlobal
    {
        /// <summary>
        /// Keys of settings shared by all instrument types, each stored once rather than per type.
        /// Many share their name with GlobalParam properties that the settings view model loads and
        /// saves, such as IsEnableTaskSync, IsGroupByTask and IsFoolCalibrationMode.
        /// </summary>
        public const string AutoIdentifyDialInfoOnDeviceChange = "AutoIdentifyDialInfoOnDeviceChange";
        public const string AutoSetPressureCalProfile = "AutoSetPressureCalProfile";
        /// <summary>
        /// These three keys end in Setting, while the GlobalParam properties the view model loads
        /// and saves are named CalculationMethodAboutNotTappedValue, CalculationMethodOfDiffRange
        /// and CalculationMethod, without the suffix.
        /// </summary>
        public const string CalculationMethodAboutNotTappedValueSetting = "CalculationMethodAboutNotTappedValueSetting";
        public const string CalculationMethodOfDiffRangeSetting = "CalculationMethodOfDiffRangeSetting";
        public const string CalculationMethodSetting = "CalculationMethodSetting";
        public const string DefaultPressureUnit = "DefaultPressureUnit";
        public const string EnableAbsoluteValueOfTappedChang = "EnableAbsoluteValueOfTappedChang";
        public const string EnablePositiveErrorWithPlusSign = "EnablePositiveErrorWithPlusSign";
        public const string GaugeChangeRecognizeCooldownSeconds = "GaugeChangeRecognizeCooldownSeconds";
        public const string IsAutoGetReferenceParameters = "IsAutoGetReferenceParameters";
        public const string IsAutoRecognizeDutInfoEnabled = "IsAutoRecognizeDutInfoEnabled";
        public const string IsAutoStartTestProgram = "IsAutoStartTestProgram";
        public const string IsEnableCoefficient = "IsEnableCoefficient";
        public const string IsEnableNewUncertaintySystem = "IsEnableNewUncertaintySystem";
        public const string IsEnableOrderNoAsRecordNo = "IsEnableOrderNoAsRecordNo";
        public const string IsEnableSharedREFAndCJC = "IsEnableSharedREFAndCJC";
        public const string IsEnableTaskSync = "IsEnableTaskSync";
        public const string IsEnableTemperatureRecordResetDefault = "IsEnableTemperatureRecordResetDefault";
        public const string IsFoolCalibrationMode = "IsFoolCalibrationMode";
        public const string IsForceKeepHiddenSheetData = "IsForceKeepHiddenSheetData";
        public const string IsGroupByTask = "IsGroupByTask";
        public const string IsOneWayCalRoundTrip = "IsOneWayCalRoundTrip";
        public const string IsPreviewCalibrationDataFirst = "IsPreviewCalibrationDataFirst";
        public const string IsPromptAfterAutoRecognize = "IsPromptAfterAutoRecognize";
        public const string IsSaveRecognizeImage = "IsSaveRecognizeImage";
        public const string IsShowErrorLineDataLable = "IsShowErrorLineDataLable";
        public const string IsShowInfoFactoryNoDifferent = "IsShowInfoFactoryNoDifferent";
        public const string IsShowInfoManufacturerNameDifferent = "IsShowInfoManufacturerNameDifferent";
        public const string IsShowRecognizeImage = "IsShowRecognizeImage";
        public const string IsSupportExportCalculationProcess = "IsSupportExportCalculationProcess";
        public const string IsUseDefaultWhenAccuracyMissing = "IsUseDefaultWhenAccuracyMissing";
        public const string OrderNoAsRecordNoConnector = "OrderNoAsRecordNoConnector";
        public const string OrderNoAsRecordNoDisplayDigits = "OrderNoAsRecordNoDisplayDigits";
        /// <summary>
        /// Two independent keys for the 90 to 100 percent range. The view model loads and saves
        /// each through a property of the same name, and neither is derived from the other.
        /// </summary>
        public const string PointAt90PercentWithinRangeOf90To100Percent = "PointAt90PercentWithinRangeOf90To100Percent";
        public const string RangeOf90To100PercentNotDownGradeCalculate = "RangeOf90To100PercentNotDownGradeCalculate";
        public const string RecognizerDutInfoFieldConfigs = "RecognizerDutInfoFieldConfigs";
        public const string SetIndicationErrorNumericalSymbolType = "SetIndicationErrorNumericalSymbolType";
        public const string SetPointDecimalDigitsRoundingOffMode = "SetPointDecimalDigitsRoundingOffMode";
    }

    /// <summary>
    /// The keys of the IPConverters settings.
    /// </summary>
    public static class KeyKindIPConverters
    {
        /// <summary>
        /// IPConverters have no estimated accuracy. The view model loads only the accuracy table,
        /// certificate words and the single SetPointNumber for this type.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the LocomotivePressureGauge settings.
    /// </summary>
    public static class KeyKindLocomotivePressureGauge
    {
        /// <summary>
        /// The same keys as the precision class, minus its two _300 variants. Both classes have
        /// DefaultAccuracy, EstimatedAccuracy and the recognizer pair.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CalculationMethodAboutNotTappedValue = "CalculationMethodAboutNotTappedValue";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string DefaultAccuracy = "DefaultAccuracy";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        public const string RecognizerEstimatedAccuracy = "RecognizerEstimatedAccuracy";
        public const string RecognizerEstimatedAccuracyEnabled = "RecognizerEstimatedAccuracyEnabled";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the PrecisionPressureGauge settings.
    /// </summary>
    public static class KeyKindPrecisionPressureGauge
    {
        public const string CalculationMethod = "CalculationMethod";
        public const string CalculationMethodAboutNotTappedValue = "CalculationMethodAboutNotTappedValue";
        public const string CustomAccuracyList = "CustomAccuracyList";
        /// <summary>
        /// The _300 keys mirror CustomAccuracyList and DefaultAccuracy for a second accuracy table.
        /// The view model reads that table from Accuracy_300 into Precision300AccuracyList and
        /// Precision300CustomAccuracyList.
        /// </summary>
        public const string CustomAccuracyList_300 = "CustomAccuracyList_300";
        public const string DefaultAccuracy = "DefaultAccuracy";
        public const string DefaultAccuracy_300 = "DefaultAccuracy_300";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        public const string RecognizerEstimatedAccuracy = "RecognizerEstimatedAccuracy";
        public const string RecognizerEstimatedAccuracyEnabled = "RecognizerEstimatedAccuracyEnabled";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the PressureController settings.
    /// </summary>
    public static class KeyKindPressureController
    {
        /// <summary>
        /// Like the transmitter, the controller has no SetPointNumber. Its set-point counts are per
        /// accuracy class, here ZeroPointOne and ZeroPointZeroFive, and the view model loads them
        /// into the two PressureController…SetPointNumber properties.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string WordsOfCertificate = "WordsOfCertificate";
        public const string ZeroPointOneAccuracySetPointNumber = "ZeroPointOneAccuracySetPointNumber";
        public const string ZeroPointZeroFiveAccuracySetPointNumber = "ZeroPointZeroFiveAccuracySetPointNumber";
    }

    /// <summary>
    /// The keys of the PressureRegulator settings.
    /// </summary>
    public static class KeyKindPressureRegulator
    {
        /// <summary>
        /// The regulator has the estimated-accuracy key and the not-tapped calculation method, but
        /// not the default-accuracy or recognizer keys of the dial-type classes.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CalculationMethodAboutNotTappedValue = "CalculationMethodAboutNotTappedValue";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the PressureRegulatorWithFlowmeter settings.
    /// </summary>
    public static class KeyKindPressureRegulatorWithFlowmeter
    {
        /// <summary>
        /// Every key of the plain regulator class appears here too. The flowmeter adds its own
        /// accuracy list, set-point count and estimated accuracy, and CustomMediumDensityList
        /// matches the custom medium-density list that the view model reads from FlowMediumDensity.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CalculationMethodAboutNotTappedValue = "CalculationMethodAboutNotTappedValue";
        public const string CustomAccuracyList = "CustomAccuracyList";
        /// <summary>
        /// Flowmeter is a suffix in CustomAccuracyListFlowmeter and SetPointNumberFlowmeter but a
        /// prefix in FlowmeterEstimatedAccuracy, so keep the exact strings when looking them up.
        /// </summary>
        public const string CustomAccuracyListFlowmeter = "CustomAccuracyListFlowmeter";
        public const string CustomMediumDensityList = "CustomMediumDensityList";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        public const string FlowmeterEstimatedAccuracy = "FlowmeterEstimatedAccuracy";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string SetPointNumberFlowmeter = "SetPointNumberFlowmeter";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the PressureScanner settings.
    /// </summary>
    public static class KeyKindPressureScanner
    {
        /// <summary>
        /// The scanner uses the same per-accuracy-class layout as the digital pressure gauge:
        /// set-point and cycle counts for ZeroPointOne and ZeroPointZeroFive. Here, neither cycle
        /// key carries the Digital prefix.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string WordsOfCertificate = "WordsOfCertificate";
        public const string ZeroPointOneAccuracyCycles = "ZeroPointOneAccuracyCycles";
        public const string ZeroPointOneAccuracySetPointNumber = "ZeroPointOneAccuracySetPointNumber";
        public const string ZeroPointZeroFiveAccuracyCycles = "ZeroPointZeroFiveAccuracyCycles";
        public const string ZeroPointZeroFiveAccuracySetPointNumber = "ZeroPointZeroFiveAccuracySetPointNumber";
    }

    /// <summary>
    /// The keys of the Sphygmomanometer settings.
    /// </summary>
    public static class KeyKindSphygmomanometer
    {
        /// <summary>
        /// Sphygmomanometers have both CustomAccuracyList and EstimatedAccuracy, with no
        /// default-accuracy key.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string EstimatedAccuracy = "EstimatedAccuracy";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string SetPointNumber = "SetPointNumber";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the SwitchPressureGauge settings.
    /// </summary>
    public static class KeyKindSwitchPressureGauge
    {
        /// <summary>
        /// The only instrument class with no CalculationMethod key. This matches the view model's
        /// reload, which leaves the pressure switch out when it copies CalculationMethod to each
        /// type. The class also has no set-point count, and its two flags are loaded into
        /// IsControlWorkPressure and IsOnlyShowOriginalData.
        /// </summary>
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string IsControlWorkPressure = "IsControlWorkPressure";
        public const string IsOnlyShowOriginalData = "IsOnlyShowOriginalData";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string WordsOfCertificate = "WordsOfCertificate";
    }

    /// <summary>
    /// The keys of the TransmitterPressureGauge settings.
    /// </summary>
    public static class KeyKindTransmitterPressureGauge
    {
        /// <summary>
        /// Set-point counts for the ZeroPointOne and ZeroPointTwo accuracy classes; no other class
        /// has a ZeroPointTwo key.
        /// </summary>
        public const string CalculationMethod = "CalculationMethod";
        public const string CustomAccuracyList = "CustomAccuracyList";
        public const string ReferenceValueRoundMehtod = "ReferenceValueRoundMehtod";
        public const string WordsOfCertificate = "WordsOfCertificate";
        public const string ZeroPointOneAccuracySetPointNumber = "ZeroPointOneAccuracySetPointNumber";
        public const string ZeroPointTwoAccuracySetPointNumber = "ZeroPointTwoAccuracySetPointNumber";
    }
}
