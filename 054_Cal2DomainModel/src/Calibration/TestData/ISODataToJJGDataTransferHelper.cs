/*
 * Passes test data to the TransformTestDataProvider singleton conversion that matches the data's
 * exact runtime class, then returns that conversion's result and the text it writes to
 * noPassContent. Dial and electric-contact pressure gauges share one conversion, and precise
 * pressure gauges, digital pressure gauges, pressure transmitters and pressure switches each have
 * their own. Any other class comes back unchanged with an empty noPassContent.
 */
namespace Cal2.DomainModel.Calibration.TestData
{
    using Cal2.DomainModel.TestConfiguration;

    public class ISODataToJJGDataTransferHelper
    {
        /// <summary>
        /// Types are compared with GetType() == typeof(...), so a subclass of a listed type does
        /// not match its parent and falls through to the final branch. A null testdata throws
        /// NullReferenceException at the first GetType() call.
        /// </summary>
        public static TestDataBase GetTransformTestData(TestDataBase testdata,UUTConfiguration configuration, out string noPassContent)
        {
            if (testdata.GetType() == typeof(DialPressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(testdata, configuration, out noPassContent);
            }
            else if(testdata.GetType() == typeof(ElectricContactPressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(testdata, configuration, out noPassContent);
            }
            else if (testdata.GetType() == typeof(PrecisePressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG49_2013_TransformTestData(testdata, configuration, out noPassContent);
            }
            else if(testdata.GetType() == typeof(DigitalPressureGauge_TestData))
            {
                return TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(testdata, configuration, out noPassContent);
            }
            else if(testdata.GetType() == typeof(PressureTransmitter_TestData))
            {
                return TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(testdata, configuration, out noPassContent);
            }
            else if(testdata.GetType() == typeof(PressureSwitch_TestData))
            {
                return TransformTestDataProvider.Instance.JJG554_2011_TransformTestData(testdata, configuration, out noPassContent);
            }
            else
            {
                // The out parameter must be assigned on every path, so the unmatched case sets it
                // to empty and hands back the same object it was given.
                noPassContent = string.Empty;
                return testdata;
            }
        }

        private static void InitialJJGDataCalibrationItemsByUUTConfiguration()
        {

        }
    }
}
