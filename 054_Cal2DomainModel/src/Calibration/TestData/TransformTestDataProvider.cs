/*
 * Converts a source test record into a record type named for a verification procedure, then
 * evaluates it. Each public method compares the incoming record's exact runtime type with one
 * source type, or two for JJG52_2013_TransformTestData; on no match it returns the same object
 * with an empty fail message. On a match it builds the target record and copies the ID. It then
 * derives decimal digit counts from the instrument info, converts the readings and sets which test
 * items apply. Last, it loads calibration items filtered by the default service condition, runs
 * AssignmentData and a calculation step, and reports failure text through the out parameter.
 * GlobalParam.Instance supplies accuracy tables and defaults, and a defaulted EstimatedAccuracy is
 * written back into the caller's UUTInfo.
 */
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Holds no state besides the shared instance, so each method's result depends only on its
    /// arguments and on GlobalParam.Instance.
    /// </summary>
    public class TransformTestDataProvider
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static TransformTestDataProvider _Instance;
        
        /// <summary>
        /// Returns one shared converter. No constructor is declared, so the default public one
        /// remains and separate instances can also be created; they behave the same because nothing
        /// is stored.
        /// </summary>
        public static TransformTestDataProvider Instance
        {
            get
            {
                // The first caller to find the field null creates the converter, and every later
                // read returns that same object.
                if (_Instance == null)
                    _Instance = new TransformTestDataProvider();
                return _Instance;
            }
        }

        #region 检定精密压力表JJG49-2013
        /// <summary>
        /// Produces a JJG49_2013_TestData from a PrecisePressureGauge_TestData. When the source
        /// type matches, testdata.UUTInfo must be a PrecisionPressureGaugeInfo. uutInfo is used
        /// without a null check, so any other info type makes the as-cast yield null and throws
        /// NullReferenceException at the first member access.
        /// </summary>
        public TestDataBase JJG49_2013_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string nopassContent)
        {
            PrecisionPressureGaugeInfo uutInfo = testdata.UUTInfo as PrecisionPressureGaugeInfo;
            // This is an exact type comparison: a subclass of PrecisePressureGauge_TestData does
            // not match and falls through to the pass-through branch.
            if (testdata.GetType() == typeof(PrecisePressureGauge_TestData))
            {
                PrecisePressureGauge_TestData sourceTestData = testdata as PrecisePressureGauge_TestData;
                TestDataBase targetTestdata = null;
                // Only PrecisionGauge300Box gauges take the Accuracy_300 table; every other gauge
                // type uses the general Accuracy table.
                if (uutInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                    targetTestdata = new JJG49_2013_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
                else
                    targetTestdata = new JJG49_2013_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                JJG49_2013_TestData neData = targetTestdata as JJG49_2013_TestData;
                // Copies the ID, because the constructor call above does not receive it.
                neData.ID = testdata.ID;
                // A zero EstimatedAccuracy is replaced by the configured default. The write goes
                // into the UUTInfo object that the source and target records both hold, so both
                // see the changed value afterwards.
                if (uutInfo.EstimatedAccuracy == 0)
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
                // The digit count comes from resolution times estimated accuracy, rounded to 8
                // places first so binary noise does not reach GetDataDigits. For example, 0.1 *
                // 0.1 evaluates to 0.010000000000000002 as a double and is rounded to 0.01 before
                // the count is taken.
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 8));
                // Reference readings get at least one digit more than the unit under test, but
                // never fewer than the source record had. With 2 UUT digits and a source value of
                // 4 the result is 4; with a source value of 1 it is 3.
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, sourceTestData.ReferenceDecimalDigits);
                // The conversion receives the target record with both digit counts already set.
                // Moving this call above them would hand it the constructor's values instead.
                neData.PressureData = sourceTestData.ConvertToSymmetricPressureData(neData);
                // Only CommonPrecisionGauge skips the non-linearity item; every other gauge type,
                // including the 300 box type, has it marked InCalibration.
                if (uutInfo.PrecisionGaugeType == PrecisionPressureGaugeType.CommonPrecisionGauge)
                    neData.TestItemOfNonLinear = CalibrationRecordTestItemStatus.NotCalibration;// 检定普通精密压力表的示值误差时，不检定变差。
                else
                    neData.TestItemOfNonLinear = CalibrationRecordTestItemStatus.InCalibration;// 200精密压力表的示值误差时，检定变差。
                // Symmetric point division switches the hysteresis item on; otherwise the value
                // set by the constructor is left as is.
                if (testdata.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {//两倍模式
                    neData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                // Reading-error and tapping-change statuses are carried over unchanged; the source
                // property is named TappingChanges and the target property TappedChanges.
                neData.TestItemOfReadingError = sourceTestData.TestItemOfReadingError;
                neData.TestItemOfTappedChanges = sourceTestData.TestItemOfTappingChanges;
                // Only calibration items whose ServiceCondition equals the global default are
                // passed on. They are copied into a new collection, so adding or removing entries
                // there does not change configuration.CalibrationItemList. With no match, an empty
                // collection is passed.
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                // AssignmentData runs only after the pressure data, test-item statuses and
                // calibration items are all set, so it sees the complete record.
                neData.AssignmentData();
                // Valid data gets Calculate; otherwise CalculateAllSetpoints runs in its place.
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                // A fail message is reported only for valid data whose IsPass result is anything
                // other than Pass. For invalid data, && short-circuits, so IsPass is never called
                // and the message is empty.
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    nopassContent = neData.NoPassContent;
                }
                else
                {
                    nopassContent = string.Empty;
                }
                // Returns the new record, which shares its UUTInfo and Profile objects with the
                // original testdata.
                return targetTestdata;
            }
            else
            {
                // Any other record type comes back as the same instance, untouched and with an
                // empty message. Callers can tell this case from a passing conversion only by the
                // returned reference or type, not by the message.
                nopassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定弹簧压力表JJG52-2013
        /// <summary>
        /// Produces a JJG52_2013_TestIemData from either a DialPressureGauge_TestData or an
        /// ElectricContactPressureGauge_TestData. Both branches read testdata.UUTInfo as a
        /// PressureGaugeInfo and use the dial-gauge Accuracy table and default estimated accuracy.
        /// </summary>
        public TestDataBase JJG52_2013_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureGaugeInfo uutInfo = testdata.UUTInfo as PressureGaugeInfo;
            if (testdata.GetType() == typeof(DialPressureGauge_TestData))
            {
                DialPressureGauge_TestData sourceData = testdata as DialPressureGauge_TestData;
                // Unlike the precision-gauge method there is no gauge-type choice: the dial-gauge
                // Accuracy table is always used.
                TestDataBase targetTestdata = new JJG52_2013_TestIemData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                targetTestdata.ID = sourceData.ID;
                JJG52_2013_TestIemData targetData = targetTestdata as JJG52_2013_TestIemData;
                // Same default substitution as for precision gauges, drawn from the dial-gauge
                // settings and written back into UUTInfo.
                if (uutInfo.EstimatedAccuracy == 0)
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                targetData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 8));
                // The floor comes from testdata.ReferenceDecimalDigits, which is the same object
                // as sourceData.
                targetData.ReferenceDecimalDigits = Math.Max(targetData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                targetData.PressureData = sourceData.ConvertToSymmetricPressureData(targetData);
                if (testdata.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {//两倍模式
                    targetData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                // No non-linearity status is set in this method, so that item keeps its
                // constructor value for both source types.
                targetData.TestItemOfReadingError = sourceData.TestItemOfReadingError;
                targetData.TestItemOfTappedChanges = sourceData.TestItemOfTappingChanges;
                targetData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                targetData.AssignmentData();
                if (targetData.IsValidData())
                    targetData.Calculate();
                else
                    targetData.CalculateAllSetpoints();
                if (targetData.IsValidData() && targetData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = targetData.NoPassContent;
                else
                    noPassContent = string.Empty;
                return targetTestdata;
            }
            else if (testdata.GetType() == typeof(ElectricContactPressureGauge_TestData)) 
            {
                // Same steps as the dial branch, plus the switching-contact data and a separate
                // contact reading-error status.
                ElectricContactPressureGauge_TestData sourceData = testdata as ElectricContactPressureGauge_TestData;
                TestDataBase targetTestdata = new JJG52_2013_TestIemData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                JJG52_2013_TestIemData targetData = targetTestdata as JJG52_2013_TestIemData;
                targetData.ID = sourceData.ID;
                if (uutInfo.EstimatedAccuracy == 0)
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                targetData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 8));
                targetData.ReferenceDecimalDigits = Math.Max(targetData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                targetData.PressureData = sourceData.ConvertToSymmetricPressureData(targetData);
                // The contact readings are assigned without the symmetric conversion applied to
                // the pressure readings.
                targetData.ElectricContactPressureData = sourceData.SourceElectricContactData;
                // Source properties prefixed with Pressure map onto the target's general
                // reading-error and tapping items, while the contact reading error keeps its own
                // item.
                targetData.TestItemOfReadingError = sourceData.TestItemOfPressureReadingError;
                targetData.TestItemOfTappedChanges = sourceData.TestItemOfPressureTappingChanges;
                targetData.TestItemOfElectricContactReadingError = sourceData.TestItemOfElectricContactReadingError;
                // Here the hysteresis switch comes after the test-item copies, while the dial
                // branch sets it before them. The assignments touch different items, so the order
                // makes no difference.
                if (testdata.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {//两倍模式
                    targetData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                targetData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                targetData.AssignmentData();
                if (targetData.IsValidData())
                    targetData.Calculate();
                else
                {
                    // Because Calculate is skipped for invalid data, set-point results are
                    // computed for both the pressure points and the contact points.
                    targetData.CalculateAllSetpoints();
                    targetData.CalculateAllElectricContactSetpoints();
                }
                if (targetData.IsValidData() && targetData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = targetData.NoPassContent;
                else
                    noPassContent = string.Empty;
                return targetTestdata;
            }
            else
            {
                // Records of neither source type pass through unchanged with an empty message.
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定压力开关JJG554-2011
        /// <summary>
        /// Produces a JJG544_2011_TestData from a PressureSwitch_TestData, taking the
        /// PressureSwitch accuracy table and reading testdata.UUTInfo as a PressureSwitchInfo.
        /// </summary>
        public TestDataBase JJG554_2011_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureSwitchInfo uutInfo = testdata.UUTInfo as PressureSwitchInfo;
            if (testdata.GetType() == typeof(PressureSwitch_TestData))
            {
                PressureSwitch_TestData sourceTestData = testdata as PressureSwitch_TestData;
                TestDataBase targetTestdata = new JJG544_2011_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                JJG544_2011_TestData neData = targetTestdata as JJG544_2011_TestData;
                neData.ID = testdata.ID;
                // Resolution is used directly, with no estimated-accuracy factor and no rounding
                // before the digit count.
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                // The converted collection holds RoundTripPressureSwitchSetPointData entries and
                // is built after both digit counts are set.
                ObservableCollection<RoundTripPressureSwitchSetPointData> newdata = sourceTestData.ConvertToSymmetricPressureData(neData);
                neData.PressureData = newdata;
                if (uutInfo.RegulateSetPoint == RegulateType.UnRegulate)
                {//不可调
                    neData.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.NotCalibration;
                }
                neData.TestItemOfDifferentialGap = sourceTestData.TestItemOfDifferentialGap;
                // Adjustable switches copy the control-range status from the source;
                // non-adjustable ones always get NotCalibration, whatever the source says.
                neData.TestItemOfPressureControlRange = uutInfo.RegulateSetPoint == RegulateType.UnRegulate ? CalibrationRecordTestItemStatus.NotCalibration : sourceTestData.TestItemOfPressureControlRange;
                neData.TestItemOfRepeatabilityError = sourceTestData.TestItemOfRepeatabilityError;
                neData.TestItemOfSetPointDeviation = sourceTestData.TestItemOfSetPointDeviation;
                // Limits are read only when the control-range item is active, and only from the
                // first entry of SourcePressureRangeData. They are its low switching value at the
                // minimum set point and its high switching value at the maximum set point, so that
                // collection must hold at least one entry in this case.
                if (neData.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    neData.PressureControlRangeLower = sourceTestData.SourcePressureRangeData[0].LowSwitchingOfMinSetPointValue;
                    neData.PressureControlRangeUpper = sourceTestData.SourcePressureRangeData[0].HighSwitchingOfMaxSetPointValue;
                    // IsPassPressureControlRange runs right after the limits are set and before
                    // AssignmentData and the main calculation; its return value is not used.
                    neData.IsPassPressureControlRange();
                }
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = neData.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return targetTestdata;
            }
            else
            {
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定数字压力表JJG875-2005
        /// <summary>
        /// Produces a JJG875_2005_TestData from a DigitalPressureGauge_TestData. The method below
        /// accepts the same source type and runs the same steps, differing only in the target
        /// class, so the caller chooses the procedure by choosing the method.
        /// </summary>
        public TestDataBase JJG875_2005_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            DigitalPressureGaugeInfo uutInfo = testdata.UUTInfo as DigitalPressureGaugeInfo;
            if (testdata.GetType() == typeof(DigitalPressureGauge_TestData))
            {
                DigitalPressureGauge_TestData sourceTestData = testdata as DigitalPressureGauge_TestData;
                TestDataBase targetTestdata = new JJG875_2005_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                JJG875_2005_TestData neData = targetTestdata as JJG875_2005_TestData;
                neData.ID = sourceTestData.ID;
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                neData.PressureData = sourceTestData.ConvertToSymmetricPressureData(neData);
                // Sensor type A drops the zero-shift item and type D adds the static-pressure zero
                // item; other types keep the constructor's values for both.
                if (uutInfo.SensorType == PressureSensorType.A)
                {//不检定零点漂移
                    neData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
                }
                if (uutInfo.SensorType == PressureSensorType.D)
                {//检定静压零点影响
                    neData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                }
                // Only the reading-error status is copied from the source; no tapping-change item
                // is set for digital gauges.
                neData.TestItemOfReadingError = sourceTestData.TestItemOfReadingError;
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = neData.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return targetTestdata;
            }
            else
            {
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定数字压力表JJG875-2019
        /// <summary>
        /// Same steps as the method above, but it builds a JJG875_2019_TestData; a change to either
        /// method's steps is not picked up by the other.
        /// </summary>
        public TestDataBase JJG875_2019_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            DigitalPressureGaugeInfo uutInfo = testdata.UUTInfo as DigitalPressureGaugeInfo;
            if (testdata.GetType() == typeof(DigitalPressureGauge_TestData))
            {
                DigitalPressureGauge_TestData sourceTestData = testdata as DigitalPressureGauge_TestData;
                TestDataBase targetTestdata = new JJG875_2019_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                JJG875_2019_TestData neData = targetTestdata as JJG875_2019_TestData;
                neData.ID = sourceTestData.ID;
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                neData.PressureData = sourceTestData.ConvertToSymmetricPressureData(neData);
                if (uutInfo.SensorType == PressureSensorType.A)
                {//不检定零点漂移
                    neData.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
                }
                if (uutInfo.SensorType == PressureSensorType.D)
                {//检定静压零点影响
                    neData.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                }
                neData.TestItemOfReadingError = sourceTestData.TestItemOfReadingError;
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = neData.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return targetTestdata;
            }
            else
            {
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定压力变送器JJG882-2004
        /// <summary>
        /// Produces a JJG882_2004_TestData from a PressureTransmitter_TestData, using the
        /// transmitter accuracy table and resolution alone for the digit count.
        /// </summary>
        public TestDataBase JJG882_2004_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureTransmitterInfo uutInfo = testdata.UUTInfo as PressureTransmitterInfo;
            if (testdata.GetType() == typeof(PressureTransmitter_TestData))
            {
                PressureTransmitter_TestData sourceTestData = testdata as PressureTransmitter_TestData;
                TestDataBase targetTestdata = new JJG882_2004_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                JJG882_2004_TestData neData = targetTestdata as JJG882_2004_TestData;
                neData.ID = sourceTestData.ID;
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                neData.PressureData = sourceTestData.ConvertToSymmetricPressureData(neData);
                // Only sensor type D keeps the static-pressure item; every other type has it
                // turned off.
                if (uutInfo.SensorType != PressureSensorType.D)
                {//Gauge和其他压力传感器不检定静压影响  
                    neData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration;
                }
                neData.TestItemOfReadingError = sourceTestData.TestItemOfReadingError;
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = neData.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return targetTestdata;
            }
            else
            {
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定压力变送器JJG882-2019
        /// <summary>
        /// Identical to the method above apart from creating a JJG882_2019_TestData as the target.
        /// </summary>
        public TestDataBase JJG882_2019_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureTransmitterInfo uutInfo = testdata.UUTInfo as PressureTransmitterInfo;
            if (testdata.GetType() == typeof(PressureTransmitter_TestData))
            {
                PressureTransmitter_TestData sourceTestData = testdata as PressureTransmitter_TestData;
                TestDataBase targetTestdata = new JJG882_2019_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                JJG882_2019_TestData neData = targetTestdata as JJG882_2019_TestData;
                neData.ID = sourceTestData.ID;
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                neData.PressureData = sourceTestData.ConvertToSymmetricPressureData(neData);
                if (uutInfo.SensorType != PressureSensorType.D)
                {//Gauge和其他压力传感器不检定静压影响  
                    neData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration;
                }
                neData.TestItemOfReadingError = sourceTestData.TestItemOfReadingError;
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = neData.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return targetTestdata;
            }
            else
            {
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定压力传感器JJG860-2015
        /// <summary>
        /// Produces a JJG860_2015_TestData from a PressureSensor_TestData, reusing the dial-gauge
        /// accuracy table and default estimated accuracy. Unlike the gauge methods, it takes
        /// SetPointResult over directly instead of converting pressure data, and it runs no
        /// fallback calculation for invalid data.
        /// </summary>
        public TestDataBase JJG860_2015_TestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureSensorInfo uutInfo = testdata.UUTInfo as PressureSensorInfo;
            if (testdata.GetType() == typeof(PressureSensor_TestData))
            {
                PressureSensor_TestData sourceTestData = testdata as PressureSensor_TestData;
                // 只采用弹簧压力表的精度等级参数
                TestDataBase targetTestdata = new JJG860_2015_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                targetTestdata.ID = sourceTestData.ID;
                JJG860_2015_TestData neData = targetTestdata as JJG860_2015_TestData;
                if (uutInfo.EstimatedAccuracy == 0)
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 8));
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                // Set-point results are taken from the source without conversion, after both digit
                // counts are set.
                neData.SetPointResult = sourceTestData.SetPointResult;
                // For gauge-type sensors all four zero-shift values are forced to 0. The string
                // form is then rebuilt from those zeros before AssignmentData and the calculation
                // run.
                if (uutInfo.SensorType == PressureSensorType.G)
                {//Gauge型不检定零位误差
                    neData.FirstZeroShiftValue = neData.SecondZeroShiftValue = neData.ThirdZeroShiftValue = neData.FourthZeroShiftValue = 0;
                    neData.SetZeroShiftValueString();
                }
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                // Invalid data gets no calculation at all in this method and, by the check below,
                // an empty fail message.
                if (neData.IsValidData())
                    neData.Calculate();
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = neData.NoPassContent;
                else
                    noPassContent = string.Empty;
                return targetTestdata;
            }
            else
            {
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion

        #region 检定指针式温度开关JJF1632-2017
        /// <summary>
        /// Produces a JJF1632_2017_TestData from a TemperatureSwitchTestData. The constructor takes
        /// an empty calibration-item collection instead of an accuracy table, and the filtered
        /// items are supplied later through InitialCalibrationItems.
        /// </summary>
        public TestDataBase JJF1632_2017_TestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            TemperatureSwitchInfo uutInfo = testdata.UUTInfo as TemperatureSwitchInfo;
            if (testdata.GetType() == typeof(TemperatureSwitchTestData))
            {
                TemperatureSwitchTestData sourceTestData = testdata as TemperatureSwitchTestData;
                TestDataBase targetTestdata = new JJF1632_2017_TestData(testdata.UUTInfo,
                                                                        testdata.Profile,
                                                                        new ObservableCollection<CalibrationItem>());
                JJF1632_2017_TestData neData = targetTestdata as JJF1632_2017_TestData;
                neData.ID = sourceTestData.ID;
                neData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                neData.ReferenceDecimalDigits = Math.Max(neData.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                // The converted switch data goes into TestItemOfSwitch; the conversion receives
                // the target after both digit counts are set.
                neData.TestItemOfSwitch = sourceTestData.ConvertToSymmetricPressureData(neData);
                neData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)));
                neData.AssignmentData();
                if (neData.IsValidData())
                    neData.Calculate();
                else
                    neData.CalculateAllSetpoints();
                // Fail text follows the same rule as in the other methods: it is set only for
                // valid data that does not pass.
                if (neData.IsValidData() && neData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = neData.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return targetTestdata;
            }
            else
            {
                // Any other record type is returned unchanged with an empty message.
                noPassContent = string.Empty;
                return testdata;
            }
        }
        #endregion
    }
}
