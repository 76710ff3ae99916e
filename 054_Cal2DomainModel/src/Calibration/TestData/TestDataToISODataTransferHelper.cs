/*
 * Turns device-specific pressure test data into its ISO17025 counterpart and reports the fail text
 * when the result does not pass. The static GetTransformTestData checks the exact runtime type of
 * the input and forwards it to the matching method on the TransformISOTestDataProvider instance;
 * an unmatched type comes back unchanged with an empty fail text. Each provider method builds a
 * new ISO17025 object from the source's UUTInfo and Profile and copies the ID. It then derives
 * decimal digits, moves over readings and test-item states, and loads calibration items where it
 * uses them before filling and calculating the result. The fail text is set only when the
 * converted data is valid and its status is not Pass.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System;
using System.Linq;

namespace Cal2.DomainModel.Calibration.TestData
{
    public class TestDataToISODataTransferHelper
    {
        /// <summary>
        /// Matching uses GetType() equality rather than "is", so a subclass of any listed type is
        /// not routed and falls through to the unchanged return. Dial and electric-contact gauges
        /// go to the same provider method, which checks the type again to pick its branch.
        /// configuration may be null, and the provider methods that read it then skip loading
        /// calibration items.
        /// </summary>
        public static TestDataBase GetTransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            if (testdata.GetType() == typeof(DialPressureGauge_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_DialPressureGauge_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(ElectricContactPressureGauge_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_DialPressureGauge_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(DigitalPressureGauge_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_DigitalPressureGauge_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(PressureTransmitter_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_PressureTransmitter_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(PressureSwitch_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_PressureSwitch_TransformTestData(testdata, configuration, out noPassContent);
            }
            // JJG23_1989_TestData is routed to the IPConverter conversion.
            if (testdata.GetType() == typeof(JJG23_1989_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_IPConverter_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(PressureSensor_TestData))
            {
                return TransformISOTestDataProvider.Instance.ISO17025_PressureSensor_TransformTestData(testdata, configuration, out noPassContent);
            }
            // With no match the input object itself is returned, so a caller can compare the
            // returned reference with the argument to see whether a conversion happened.
            noPassContent = string.Empty;
            return testdata;
        }

        /// <summary>
        /// Passes a null configuration, so the provider methods that read it load no calibration
        /// items from one, and the fail text is discarded.
        /// </summary>
        public static TestDataBase GetTransformTestData(TestDataBase testdata)
        {
            var noPassContent = string.Empty;
            return GetTransformTestData(testdata, null, out noPassContent);
        }

        private static void InitialISODataCalibrationItemsByUUTConfiguration( )
        {

        }

    }

    /// <summary>
    /// Holds one conversion method per device family. Each one returns a new ISO17025 object for
    /// the source type it expects and otherwise returns the input with an empty fail text.
    /// </summary>
    public class TransformISOTestDataProvider
    {
        /// <summary>
        /// Set on the first read of Instance and returned on every later read; the provider holds
        /// no other state.
        /// </summary>
        private static TransformISOTestDataProvider _Instance;

        public static TransformISOTestDataProvider Instance
        {
            get { if (_Instance == null) _Instance = new TransformISOTestDataProvider(); return _Instance; }
        }

        /// <summary>
        /// 将传入的数据转换为ISO17025格式的数据
        /// </summary>
        public TestDataBase ISO17025_DialPressureGauge_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            // Both branches below read this UUTInfo and may write to it, and it is the same object
            // the source test data holds.
            PressureGaugeInfo uutInfo = testdata.UUTInfo as PressureGaugeInfo;
            if (testdata.GetType() == typeof(DialPressureGauge_TestData))
            {
                var sourcedata = testdata as DialPressureGauge_TestData;
                // The target is built from the source's UUTInfo and Profile together with the
                // dial-gauge accuracy from the global parameters.
                TestDataBase tmpdata = new ISO17025_DialPressureGauge_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                tmpdata.ID = sourcedata.ID;
                var jjgdata = tmpdata as ISO17025_DialPressureGauge_TestData;

                // A zero estimated accuracy is replaced by the global default. Because uutInfo is
                // the source's own UUTInfo, the default also stays on the source object after this
                // call.
                if (uutInfo.EstimatedAccuracy == 0d)
                {
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                // UUT digits come from resolution times estimated accuracy, rounded to 8 places
                // before the digits are counted; for example, a resolution of 0.5 and an estimated
                // accuracy of 0.2 give 0.1.
                jjgdata.UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 8));
                // Reference values keep at least one more digit than the UUT. With UUT digits 1
                // and source reference digits 3 the result is 3; with source reference digits 1 it
                // becomes 2.
                jjgdata.ReferenceDecimalDigits = Math.Max(jjgdata.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                // The source rearranges its pressure readings into the symmetric layout and
                // receives the target as an argument.
                jjgdata.PressureData = sourcedata.ConvertToSymmetricPressureData(jjgdata);
                // The hysteresis item is put in calibration only for a symmetric point division;
                // otherwise it keeps whatever state the target already had.
                if (testdata.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
                {
                    jjgdata.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                jjgdata.TestItemOfReadingError = sourcedata.TestItemOfReadingError;
                jjgdata.TestItemOfTappedChanges = sourcedata.TestItemOfTappingChanges;

                // Only calibration items whose ServiceCondition equals the global default
                // condition are loaded.
                if (configuration != null)
                {
                    jjgdata.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(
                        configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)
                    ));
                }
                // The target is filled first. Valid data then gets a full Calculate, while invalid
                // data gets only the per-setpoint calculation.
                jjgdata.AssignmentData();
                if (jjgdata.IsValidData())
                    jjgdata.Calculate();
                else
                    jjgdata.CalculateAllSetpoints();
                // IsValidData is checked again here, so invalid data always yields an empty fail
                // text even though its setpoints were calculated.
                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = jjgdata.NoPassContent;
                else
                    noPassContent = string.Empty;
                // tmpdata and jjgdata refer to the same new object, which is returned instead of
                // the source.
                return tmpdata;
            }
            // Uses the same steps as the dial branch plus the electric-contact readings and their
            // reading-error item; here the ID is set through jjgdata, which is the same object as
            // tmpdata.
            if (testdata.GetType() == typeof(ElectricContactPressureGauge_TestData))
            {
                var sourcedata = testdata as ElectricContactPressureGauge_TestData;
                TestDataBase tmpdata = new ISO17025_DialPressureGauge_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                var jjgdata = tmpdata as ISO17025_DialPressureGauge_TestData;
                jjgdata.ID = sourcedata.ID;
                if (uutInfo.EstimatedAccuracy == 0d)
                {
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                jjgdata.UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 8));
                jjgdata.ReferenceDecimalDigits = Math.Max(jjgdata.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                jjgdata.PressureData = sourcedata.ConvertToSymmetricPressureData(jjgdata);
                // Electric-contact readings are assigned as the source holds them, without the
                // symmetric conversion applied to pressure readings.
                jjgdata.ElectricContactPressureData = sourcedata.SourceElectricContactData;
                jjgdata.TestItemOfReadingError = sourcedata.TestItemOfPressureReadingError;
                // The source's pressure-specific items map onto the target's general reading-error
                // and tapped-changes items.
                jjgdata.TestItemOfTappedChanges = sourcedata.TestItemOfPressureTappingChanges;
                jjgdata.TestItemOfElectricContactReadingError = sourcedata.TestItemOfElectricContactReadingError;
                if (testdata.Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
                {
                    jjgdata.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                if (configuration != null)
                {
                    jjgdata.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(
                            configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)
                        ));
                }
                jjgdata.AssignmentData();
                if (jjgdata.IsValidData())
                {
                    jjgdata.Calculate();
                }
                else
                {
                    // For invalid data the electric-contact setpoints are calculated in a separate
                    // call after the pressure setpoints.
                    jjgdata.CalculateAllSetpoints();
                    jjgdata.CalculateAllElectricContactSetpoints();
                }
                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = jjgdata.NoPassContent;
                else
                    noPassContent = string.Empty;
                return tmpdata;
            }
            // Reached when the input is neither a dial nor an electric-contact gauge; the input is
            // returned as it is.
            noPassContent = string.Empty;
            return testdata;
        }

        /// <summary>
        /// Unlike the dial path, this path has no estimated-accuracy fallback and no hysteresis
        /// item.
        /// </summary>
        public TestDataBase ISO17025_DigitalPressureGauge_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            DigitalPressureGaugeInfo uutInfo = testdata.UUTInfo as DigitalPressureGaugeInfo;
            if (testdata.GetType() == typeof(DigitalPressureGauge_TestData))
            {
                var sourcedata = testdata as DigitalPressureGauge_TestData;
                TestDataBase tmpdata = new ISO17025_DigitalPressureGauge_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy, null);
                var jjgdata = tmpdata as ISO17025_DigitalPressureGauge_TestData;
                jjgdata.ID = sourcedata.ID;
                // UUT digits come from the resolution alone; for example, a resolution of 0.01 is
                // counted directly, with no multiplier.
                jjgdata.UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                jjgdata.ReferenceDecimalDigits = Math.Max(jjgdata.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                jjgdata.PressureData = sourcedata.ConvertToSymmetricPressureData(jjgdata);
                jjgdata.TestItemOfReadingError = sourcedata.TestItemOfReadingError;

                if (configuration != null)
                {
                    jjgdata.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(
                            configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)
                        ));
                }
                // Uses the same order as the dial path: fill, then a full Calculate if valid,
                // otherwise per-setpoint calculation.
                jjgdata.AssignmentData();
                if (jjgdata.IsValidData())
                    jjgdata.Calculate();
                else
                    jjgdata.CalculateAllSetpoints();

                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = jjgdata.NoPassContent;
                else
                    noPassContent = string.Empty;
                return tmpdata;
            }
            noPassContent = string.Empty;
            return testdata;
        }

        /// <summary>
        /// Follows the digital-gauge steps, using the transmitter accuracy and
        /// PressureTransmitterInfo resolution.
        /// </summary>
        public TestDataBase ISO17025_PressureTransmitter_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureTransmitterInfo uutInfo = testdata.UUTInfo as PressureTransmitterInfo;
            if (testdata.GetType() == typeof(PressureTransmitter_TestData))
            {
                var sourcedata = testdata as PressureTransmitter_TestData;
                TestDataBase tmpdata = new ISO17025_PressureTransmitter_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                var jjgdata = tmpdata as ISO17025_PressureTransmitter_TestData;
                jjgdata.ID = sourcedata.ID;
                // As for digital gauges, UUT digits come directly from the resolution, and
                // reference digits keep at least one more.
                jjgdata.UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                jjgdata.ReferenceDecimalDigits = Math.Max(jjgdata.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                jjgdata.PressureData = sourcedata.ConvertToSymmetricPressureData(jjgdata);
                jjgdata.TestItemOfReadingError = sourcedata.TestItemOfReadingError;

                if (configuration != null)
                {
                    jjgdata.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(
                            configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)
                        ));
                }
                jjgdata.AssignmentData();
                if (jjgdata.IsValidData())
                    jjgdata.Calculate();
                else
                    jjgdata.CalculateAllSetpoints();

                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                {
                    noPassContent = jjgdata.NoPassContent;
                }
                else
                {
                    noPassContent = string.Empty;
                }
                return tmpdata;
            }
            noPassContent = string.Empty;
            return testdata;
        }

        /// <summary>
        /// Reads no configuration and loads no calibration items. Invalid data is left without any
        /// calculation.
        /// </summary>
        public TestDataBase ISO17025_PressureSwitch_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureSwitchInfo uutInfo = testdata.UUTInfo as PressureSwitchInfo;
            if (testdata.GetType() == typeof(PressureSwitch_TestData))
            {
                var sourcedata = testdata as PressureSwitch_TestData;
                // The constructor receives the UUTInfo and Profile cast to their switch-specific
                // types, together with the accuracy taken from the PressureTransmitter global
                // parameters.
                TestDataBase tmpdata = new ISO17025_PressureSwitch_TestData(testdata.UUTInfo as PressureSwitchInfo, testdata.Profile as PressureSwitchCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                var jjgdata = tmpdata as ISO17025_PressureSwitch_TestData;
                jjgdata.ID = sourcedata.ID;
                jjgdata.UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                jjgdata.ReferenceDecimalDigits = Math.Max(jjgdata.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                // Readings go into SourcePressureData through the ISO-specific symmetric
                // conversion, not into PressureData.
                jjgdata.SourcePressureData = sourcedata.ConvertToSymmetricISOPressureData(jjgdata);

                jjgdata.AssignmentData();
                // Calculate runs only for valid data. Unlike the other paths, there is no
                // per-setpoint fallback.
                if (jjgdata.IsValidData())
                    jjgdata.Calculate();

                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = jjgdata.NoPassContent;
                else
                    noPassContent = string.Empty;
                return tmpdata;
            }
            noPassContent = string.Empty;
            return testdata;
        }

        /// <summary>
        /// JJG23-1989
        /// </summary>
        public TestDataBase ISO17025_IPConverter_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            // The resolution used for UUT digits comes from this IPConvertersInfo.
            IPConvertersInfo uutInfo = testdata.UUTInfo as IPConvertersInfo;
            if (testdata.GetType() == typeof(JJG23_1989_TestData))
            {
                var sourcedata = testdata as JJG23_1989_TestData;
                // Built with the IP-converter accuracy from the global parameters.
                TestDataBase tmpdata = new ISO17025_IPConverter_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.IPConverters.Accuracy);
                var jjgdata = tmpdata as ISO17025_IPConverter_TestData;
                jjgdata.ID = sourcedata.ID;
                jjgdata.UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                jjgdata.ReferenceDecimalDigits = Math.Max(jjgdata.UUTDecimalDigits + 1, testdata.ReferenceDecimalDigits);
                // Readings are assigned as the source holds them, with no symmetric conversion.
                jjgdata.PressureData = sourcedata.PressureData;
                jjgdata.TestItemOfReadingError = sourcedata.TestItemOfReadingError;

                if (configuration != null)
                {
                    jjgdata.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(
                            configuration.CalibrationItemList.Where(t => t.ServiceCondition == GlobalParam.Instance.DefaultServiceCondition)
                        ));
                }
                // Uses the same fill-then-calculate order and per-setpoint fallback as the gauge
                // paths.
                jjgdata.AssignmentData();
                if (jjgdata.IsValidData())
                    jjgdata.Calculate();
                else
                    jjgdata.CalculateAllSetpoints();

                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = jjgdata.NoPassContent;
                else
                    noPassContent = string.Empty;
                return tmpdata;
            }
            noPassContent = string.Empty;
            return testdata;
        }

        /// <summary>
        /// Uses the dial-gauge accuracy and default estimated accuracy from the global parameters.
        /// Calibration items come from the parameterless InitialCalibrationItems, so configuration
        /// is not read.
        /// </summary>
        public TestDataBase ISO17025_PressureSensor_TransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            PressureSensorInfo uutInfo = testdata.UUTInfo as PressureSensorInfo;
            if (testdata.GetType() == typeof(PressureSensor_TestData))
            {
                var sourcedata = testdata as PressureSensor_TestData;
                TestDataBase tmpdata = new ISO17025_PressureSensor_TestData(testdata.UUTInfo, testdata.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                tmpdata.ID = sourcedata.ID;
                var jjgdata = tmpdata as ISO17025_PressureSensor_TestData;
                // The zero fallback is written back to the source's UUTInfo, although this path
                // derives no digits from it.
                if (uutInfo.EstimatedAccuracy == 0d)
                {
                    uutInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                jjgdata.UUTDecimalDigits = jjgdata.UUTDecimalDigits;
                // Reference digits are copied unchanged from the source, without the
                // one-more-than-UUT minimum used on the other paths.
                jjgdata.ReferenceDecimalDigits = testdata.ReferenceDecimalDigits;
                // Per-setpoint results are taken over as the source holds them.
                jjgdata.SetPointResult = sourcedata.SetPointResult;

                jjgdata.InitialCalibrationItems();
                // Here Calculate runs before AssignmentData, the reverse of the other paths, and
                // only when the data is valid.
                if (jjgdata.IsValidData())
                    jjgdata.Calculate();
                jjgdata.AssignmentData();

                if (jjgdata.IsValidData() && jjgdata.IsPass() != CalibrationRecordTestItemStatus.Pass)
                    noPassContent = jjgdata.NoPassContent;
                else
                    noPassContent = string.Empty;
                return tmpdata;
            }
            // Reached when the input is not PressureSensor_TestData; the input is returned
            // unchanged.
            noPassContent = string.Empty;
            return testdata;
        }
         
    }
}
