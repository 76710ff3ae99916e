/*
 * Routes a test-data object to the JJG conversion method on TransformTestDataProvider that matches
 * its exact runtime type. For digital gauges, transmitters and temperature switches, the choice
 * also depends on the configuration's ID. An object with no matching route comes back unchanged
 * with an empty fail text.
 */
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestData
{
    public class TestDataToJJGDataTransferHelper
    {
        /// <summary>
        /// Digital gauges, transmitters and temperature switches read configuration.ID, so
        /// configuration must not be null for them. Dial and electric-contact gauges share one
        /// conversion method.
        /// </summary>
        public static TestDataBase GetTransformTestData(TestDataBase testdata, UUTConfiguration configuration, out string noPassContent)
        {
            if (testdata.GetType() == typeof(DialPressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(ElectricContactPressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(PrecisePressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG49_2013_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(DigitalPressureGauge_TestData))
            {
                // Only this exact ID selects the 2019 method; every other ID goes to the 2005
                // method.
                if (configuration.ID == "9D6C2F834ECD44E1819269782368E521")
                {
                    return TransformTestDataProvider.Instance.JJG875_2019_TransformTestData(testdata, configuration, out noPassContent);
                }
                else
                {
                    return TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(testdata, configuration, out noPassContent);
                }
            }
            if (testdata.GetType() == typeof(PressureTransmitter_TestData))
            {
                // A transmitter whose ID matches neither fixed string is not converted and falls
                // through to the unchanged return.
                if (configuration.ID == "C6E9C88967B840D4880879B64D376046")
                {
                    return TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(testdata, configuration, out noPassContent);
                }
                if (configuration.ID == "BAE8C3EB518F4074ADCB4C645D90C3C3")
                {
                    return TransformTestDataProvider.Instance.JJG882_2019_TransformTestData(testdata, configuration, out noPassContent);
                }
            }
            if (testdata.GetType() == typeof(PressureSwitch_TestData))
            {
                return TransformTestDataProvider.Instance.JJG554_2011_TransformTestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(PressureSensor_TestData))
            {
                return TransformTestDataProvider.Instance.JJG860_2015_TestData(testdata, configuration, out noPassContent);
            }
            if (testdata.GetType() == typeof(TemperatureSwitchTestData))
            {
                // A temperature switch is converted only for this one ID; any other ID leaves it
                // unchanged.
                if (configuration.ID == "6494B16C7013471CAE34A987CD57574B") return TransformTestDataProvider.Instance.JJF1632_2017_TestData(testdata, configuration, out noPassContent);
            }
            // No route matched, so the input is returned as it is with an empty fail text.
            noPassContent = string.Empty;
            return testdata;

        }

        private static void InitialJJGDataCalibrationItemsByUUTConfiguration()
        {
            
        }

    }
}
