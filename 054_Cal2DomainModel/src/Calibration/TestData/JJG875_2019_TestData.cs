using System;
using System.Linq;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Test data of a digital pressure gauge verified after JJG875-2019. Its callers run the same
    /// flow and read the same items and members as the 2005 rule set (see
    /// TransformTestDataProvider.JJG875_2019_TransformTestData), so it takes them from JJG875_2005_TestData.
    /// </summary>
    [Serializable]
    public class JJG875_2019_TestData : JJG875_2005_TestData
    {
        public JJG875_2019_TestData()
        {
        }

        public JJG875_2019_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
        }

        /// <summary>
        /// The indication errors read at the stability points (rising and falling, this time) all
        /// lie within the reading tolerance. False while there are no stability points.
        /// </summary>
        public bool IsReadingErrorOfStabilityPass
        {
            get
            {
                return this.StabilitySetPointDataList != null && this.StabilitySetPointDataList.Count > 0
                    && this.StabilitySetPointDataList.All(spData => Math.Abs(spData.AscReadingError) <= spData.ToleranceOfReading
                        && Math.Abs(spData.DescReadingError) <= spData.ToleranceOfReading);
            }
        }
    }
}
